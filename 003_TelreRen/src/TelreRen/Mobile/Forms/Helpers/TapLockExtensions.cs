/*
 * Gives any ITapLock a busy flag. AcquireTapLock sets TapLockVars.Locked and returns true only if
 * it was clear, and ReleaseTapLock clears it; callers pair them around tap handling.
 */
namespace TelreRen.Mobile.Forms.Helpers
{
	public static class TapLockExtensions
	{
		public static bool AcquireTapLock(this ITapLock obj)
		{
			TapLockVars vars = obj.TapLockVars;
			if (vars.Locked)
			{
				return false;
			}
			vars.Locked = true;
			obj.TapLockVars = vars;
			return vars.Locked;
		}

		public static void ReleaseTapLock(this ITapLock obj)
		{
			TapLockVars vars = obj.TapLockVars;
			vars.Locked = false;
			obj.TapLockVars = vars;
		}
	}
}
