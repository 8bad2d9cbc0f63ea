using UnityEngine;

public class PersistentSingleton<T>: MonoBehaviour where T : Component {
		
	protected static T _instance;

	public static T Instance
	{
		get
		{
			// If none is cached, looks for one in the scene. If that fails, it creates a bare
			// GameObject with the component, so Instance returns a component even when none was
			// placed.
			if(_instance==null)
			{
				_instance=FindObjectOfType<T>();	
				if (_instance==null)
				{
					GameObject obj= new GameObject();					
					_instance=obj.AddComponent<T>();	
				}
			}
			return _instance;
		}
	}


	protected bool _enabled;

	protected virtual void Awake()
	{
		// Skipped in edit mode so that editor-time calls do not register or destroy anything.
		if (!Application.isPlaying)
		{
			return;
		}

			
		if (_instance == null)
		{
			//If I am the first instance, make me the Singleton
			_instance=this as T;
			// The first instance survives scene loads. Later duplicates are destroyed.
			DontDestroyOnLoad(transform.gameObject);
			_enabled=true;
		}
		else
		{
			//If a Singleton already exist and you find
			//another reference in scene, destroy it!
			if(this!=_instance)
			Destroy(this.gameObject);
		}
	}	
}
