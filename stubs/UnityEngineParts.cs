// Stand-in for the Unity engine's UI, scene loading and UNet networking, as the game's scripts call them.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.loading = sceneName;
	}
}

namespace UnityEngine.Networking
{
	public class NetworkBehaviour : MonoBehaviour
	{
		public bool isLocalPlayer => gameObject == Engine.localPlayer;
	}

	public class Command : System.Attribute { }
	public class ClientRpc : System.Attribute { }
	public class Client : System.Attribute { }
}
