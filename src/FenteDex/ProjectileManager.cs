namespace FenteDex
{
    /// <summary>
    /// Flying skill effects, stepped once a frame from MainGame.OnLateUpdate; nothing in the
    /// client launches one, so there is none to step.
    /// </summary>
    public class ProjectileManager : Singleton<ProjectileManager>
    {
        public void Update()
        {
        }
    }
}
