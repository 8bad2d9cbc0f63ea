namespace ZenveZa
{
    /// <summary>
    /// The game's scene-scoped singleton: the one MoreMountains.Tools.Singleton already provides.
    /// </summary>
    public class SgkSingleton<T> : MoreMountains.Tools.Singleton<T> where T : UnityEngine.Component
    {
    }
}
