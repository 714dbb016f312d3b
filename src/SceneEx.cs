using UnityEngine;

/// <summary>
/// The load of a scene: it asks the engine for the level, and when it is loaded tells its
/// handler. mCurScendId is the map of the last game scene loaded.
/// </summary>
public class SceneEx : MonoBehaviour
{
    public delegate void LoadComplete();

    public static ushort mCurScendId;

    private AsyncOperation mOperation;
    private LoadComplete mOnComplete;
    private ushort mMapId;
    private bool mDone;

    public static SceneEx Load(string sceneName, ushort mapId, LoadComplete onComplete)
    {
        GameObject obj = new GameObject("SceneEx " + sceneName);
        Object.DontDestroyOnLoad(obj);
        SceneEx scene = obj.AddComponent<SceneEx>();
        scene.mMapId = mapId;
        scene.mOnComplete = onComplete;
        scene.mOperation = Application.LoadLevelAsync(sceneName);
        return scene;
    }

    public float progress
    {
        get { return mOperation == null ? 0.0f : mOperation.progress; }
    }

    void Update()
    {
        if (mDone || mOperation == null || !mOperation.isDone)
        {
            return;
        }
        mDone = true;
        if (mMapId != 0)
        {
            mCurScendId = mMapId;
        }
        if (mOnComplete != null)
        {
            mOnComplete();
        }
    }

    public void Release()
    {
        mOnComplete = null;
        Object.Destroy(gameObject);
    }
}
