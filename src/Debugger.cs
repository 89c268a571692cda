/*
 * A static logging facade: every method forwards its arguments unchanged to the matching
 * UnityEngine.Debug call, but only while isShowLog is true, so all output routed through here is
 * muted or enabled in one place. Warnings, errors and exceptions share this single switch, with no
 * filtering by level.
 */
using UnityEngine;

/// <summary>
/// 中心化Debug类
/// </summary>
public class Debugger {
	/// <summary>
	/// Defaults to false, so nothing is logged, not even errors and exceptions, until some code
	/// sets it to true; being static, it affects every caller at once.
	/// </summary>
	public static bool isShowLog = false;

	public static void Log(object message) {
		if(isShowLog) {
			Debug.Log(message);
		}
	}

	public static void Log(object message, Object context) {
		if(isShowLog) {
			Debug.Log(message, context);
		}
	}

	public static void LogError(object message) {
		if(isShowLog) {
			Debug.LogError(message);
		}
	}

	public static void LogError(object message, Object context) {
		if(isShowLog) {
			Debug.LogError(message, context);
		}
	}

	public static void LogErrorFormat(string format, params object[] args) {
		if(isShowLog) {
			Debug.LogErrorFormat(format, args);
		}
	}

	public static void LogErrorFormat(Object context, string format, params object[] args) {
		if(isShowLog) {
			Debug.LogErrorFormat(context, format, args);
		}
	}

	/// <summary>
	/// Exceptions passed here are only logged, never rethrown.
	/// </summary>
	public static void LogException(System.Exception exception) {
		if(isShowLog) {
			Debug.LogException(exception);
		}
	}

	public static void LogException(System.Exception exception, Object context) {
		if(isShowLog) {
			Debug.LogException(exception, context);
		}
	}

	public static void LogFormat(string format, params object[] args) {
		if(isShowLog) {
			Debug.LogFormat(format, args);
		}
	}

	public static void LogFormat(Object context, string format, params object[] args) {
		if(isShowLog) {
			Debug.LogFormat(context, format, args);
		}
	}

	public static void LogWarning(object message) {
		if(isShowLog) {
			Debug.LogWarning(message);
		}
	}

	public static void LogWarning(object message, Object context) {
		if(isShowLog) {
			Debug.LogWarning(message, context);
		}
	}

	public static void LogWarningFormat(string format, params object[] args) {
		if(isShowLog) {
			Debug.LogWarningFormat(format, args);
		}
	}

	public static void LogWarningFormat(Object context, string format, params object[] args) {
		if(isShowLog) {
			Debug.LogWarningFormat(context, format, args);
		}
	}
}
