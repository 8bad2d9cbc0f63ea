using UnityEngine;
using Sirenix.OdinInspector;
namespace ZenveZa
{
    public class OffsetScroller : MonoBehaviour
    {
        public float scrollSpeed;     // The speed the texture moves per second
        private Vector2 savedOffset;  // Used to save the offset when disabled
        private Renderer myRenderer;  // Stores the renderer component for later

        // Use this for initialization
        void Start()
        {

            // Store the renderer component attached
            myRenderer = GetComponent<Renderer>();

            // Store the offset the material is using currently
            savedOffset = myRenderer.sharedMaterial.GetTextureOffset("_MainTex");
        }

        // Update is called once per frame
        void Update()
        {

            // Calculate the new Y position
            float newPos = Mathf.Repeat(Time.time * scrollSpeed, 1);

            // Create the offset vector (always only adjust the Y axis)
            Vector2 offset = new Vector2(savedOffset.x, newPos);

            // Set the new texture material setting back to the material
            myRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);

        }
		/// <summary>
		/// Puts the shared material back to its starting offset.
		/// </summary>
		private void OnDisable()
		{
			myRenderer.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
		}

	}
}
