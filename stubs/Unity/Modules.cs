// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), navigation agent (UnityEngine.AI)
// and Unity Ads (UnityEngine.Advertisements). Scenes are the host's registered builders; the agent
// walks straight toward its destination; ads show nothing.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneRecord record;
        public string name => record?.name;
        public int buildIndex => record?.buildIndex ?? -1;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { record = Engine.activeScene };
        public static Scene GetSceneByName(string name) => new Scene { record = Engine.loaded.FirstOrDefault(s => s.name == name) };

        /// <summary>Loads at the start of the next frame.</summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { sceneName = sceneName, mode = mode };
            Engine.sceneOps.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneRecord rec = Engine.loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex);
            if (rec != null) Engine.Unload(rec);
            return new AsyncOperation { isDone = true };
        }
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }

    /// <summary>Walks its transform straight toward its destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;
        bool hasPath;
        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public float angularSpeed { get; set; } = 120f;
        public float radius { get; set; } = 0.5f;
        public bool isStopped { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
        public Vector3 destination { get => hasPath ? target : transform.position; set { target = value; hasPath = true; } }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
        // A path is planned at once here, so none is ever pending.
        public bool pathPending => false;

        internal override void EngineUpdate()
        {
            if (hasPath && !isStopped) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Shows nothing and reports each ad as watched to the end.</summary>
    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(ShowResult.Finished);
    }
}
