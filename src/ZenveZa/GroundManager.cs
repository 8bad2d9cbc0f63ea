/*
 * Moves this object down each frame by the background scroller's speed times half that scroller's
 * vertical scale.
 */
using UnityEngine;
namespace ZenveZa
{
    public class GroundManager: MonoBehaviour
    {
		public OffsetScroller backGroundScroller;
         void Update()
        {
			this.transform.position += Time.deltaTime * Vector3.down * backGroundScroller.scrollSpeed * backGroundScroller.transform.localScale.y / 2;
		}
    }
}
