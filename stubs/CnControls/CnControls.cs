// Stand-in for CnControls (on-screen joysticks): the axes are UnityEngine.Input's, which the host sets.
namespace CnControls
{
	public static class CnInputManager
	{
		public static float GetAxis(string axisName) { return UnityEngine.Input.GetAxis(axisName); }
	}

	public class SimpleJoystick : UnityEngine.MonoBehaviour
	{
		public bool SnapsToFinger;
	}
}
