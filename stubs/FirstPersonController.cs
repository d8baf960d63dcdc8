// Stand-in for the standard assets' first-person controller: only the mouse look sensitivities that
// the spawner zeroes when the game ends. It moves and turns nothing.
namespace UnityStandardAssets.Characters.FirstPerson
{
	public class MouseLook
	{
		public float XSensitivity = 2;
		public float YSensitivity = 2;
	}

	public class FirstPersonController : UnityEngine.MonoBehaviour
	{
		public MouseLook m_MouseLook = new MouseLook();
	}
}
