// A stand-in of Unity's Android bridge (a device): it records the calls and prints the intent that is
// started.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject {
		public static readonly List<string> calls = new List<string>();

		private static readonly Dictionary<string, string> constants = new Dictionary<string, string> {
			{ "android.content.Intent.ACTION_SEND", "android.intent.action.SEND" },
			{ "android.content.Intent.EXTRA_STREAM", "android.intent.extra.STREAM" },
			{ "android.content.Intent.EXTRA_TEXT", "android.intent.extra.TEXT" },
		};

		private readonly string className;
		private readonly string uri;
		private string action, type;
		private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
			recordCall("<init>", args);
		}

		private AndroidJavaObject(string uri, string className) {
			this.className = className;
			this.uri = uri;
		}

		internal static void record(string name, params object[] args) {
			calls.Add(name + "(" + string.Join(", ", args) + ")");
		}

		private void recordCall(string method, object[] args) {
			record(className + "." + method, args);
		}

		public void Call(string method, params object[] args) {
			Call<object>(method, args);
		}

		/// <summary>
		/// Only setAction, setType, putExtra, runOnUiThread and startActivity act here, and only
		/// the first three return an object. Any other method is just recorded and gives default,
		/// unlike Unity, which calls the Java method.
		/// </summary>
		public T Call<T>(string method, params object[] args) {
			recordCall(method, args);
			object result = null;
			switch (method) {
			case "setAction": action = (string)args[0]; result = this; break;
			case "setType": type = (string)args[0]; result = this; break;
			case "putExtra": extras[(string)args[0]] = args[1]; result = this; break;
			case "runOnUiThread": ((AndroidJavaRunnable)args[0])(); break;
			case "startActivity": Debug.Log("startActivity: " + args[0]); break;
			}
			return result is T value ? value : default(T);
		}

		/// <summary>
		/// Only currentActivity and three Intent constants are known here; other fields give
		/// default, where Unity reads the Java field.
		/// </summary>
		public T GetStatic<T>(string field) {
			recordCall(field, new object[0]);
			object result = null;
			if (field == "currentActivity") {
				result = new AndroidJavaObject(null, "com.unity3d.player.UnityPlayerActivity");
			} else if (constants.TryGetValue(className + "." + field, out string constant)) {
				result = constant;
			}
			return result is T value ? value : default(T);
		}

		public T CallStatic<T>(string method, params object[] args) {
			recordCall(method, args);
			object result = method == "parse" && className == "android.net.Uri" ? new AndroidJavaObject((string)args[0], className) : null;
			return result is T value ? value : default(T);
		}

		public override string ToString() {
			if (uri != null) {
				return uri;
			}
			if (className != "android.content.Intent") {
				return className;
			}
			string extraList = string.Join(", ", extras.Select(extra => extra.Key + "=" + extra.Value));
			return "Intent { action=" + action + " type=" + type + " extras={" + extraList + "} }";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}

	public static class AndroidJNI {
		public static int AttachCurrentThread() {
			AndroidJavaObject.record("AndroidJNI.AttachCurrentThread");
			return 0;
		}
	}
}
