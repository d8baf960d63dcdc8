// Stand-in for CnControls' CnInputManager (an outside input asset): the calls the game makes,
// answered from the engine stand-in's input state.
namespace CnControls
{
	public static class CnInputManager
	{
		public static bool GetButton(string name) => UnityEngine.Input.GetButton(name);
		public static bool GetButtonDown(string name) => UnityEngine.Input.GetButtonDown(name);
		public static bool GetButtonUp(string name) => UnityEngine.Input.GetButtonUp(name);
		public static float GetAxis(string name) => UnityEngine.Input.GetAxis(name);
	}
}
