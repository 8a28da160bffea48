/*
 * Disposes a batch of objects, skipping any that are null or not IDisposable and continuing past a
 * Dispose that throws.
 */
using Microsoft.Extensions.Logging;

namespace EvtaNo.Core.Common;

public static class ObjectUtilities
{
	public static void DisposeSafely(params object[] objs)
	{
		foreach (var obj in objs)
		{
            try
            {
				(obj as IDisposable)?.Dispose();
            }
            catch (Exception)
            {
            }
		}
    }

    public static void DisposeSafely(ILogger logger, params object[] objs) =>
        DisposeSafely(logger, objs.AsEnumerable());

    public static void DisposeSafely(ILogger logger, IEnumerable<object> objs)
	{
		foreach (var obj in objs)
		{
			try
			{
				(obj as IDisposable)?.Dispose();
			}
			catch (Exception ex)
			{
				// The failure is logged as a warning and the loop moves on to the next object.
				logger.LogWarning($"Dispose {obj} failed: {ex}");
			}
		}
	}
}
