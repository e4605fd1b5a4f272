using UnityEngine;

namespace CyraRex {
    public class General {
        public static void setClipboard(string text) {
            using (var message = new AndroidJavaClass("mobi.garnodor.tools.General")) {
                message.CallStatic("setClipboard", text);
            }
        }
    }
}
