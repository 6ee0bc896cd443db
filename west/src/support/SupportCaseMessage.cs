/*
 * Holds a support-case message with a level, a code and text, and can build itself from the
 * colon-separated "level:code:text" form that ToString writes. Code defaults to "gen" and Level to
 * Info.
 */
using System;

using west.util;

using NLog;

namespace west.support {
    [Serializable]
    public class SupportCaseMessage {
        private String mCode = "gen";
        private SuppCaseMsgLevel mLevel = SuppCaseMsgLevel.Info;
        private String mMessage = "";

        public SupportCaseMessage() {}

        public SupportCaseMessage(String msg) {
            // A null msg throws here; an empty one gives a single empty text part.
            String[] split = msg.Split(new char[]{':'});
            String text = null;
            String code = null;
            String level = null;
            // One part is plain text, two parts are level and text, and three or more are level,
            // code and text. Extra parts are joined without their colons, so "Warn:x:a:b" gives
            // the text "ab".
            if (split.Length == 1) {
                text = split[0];
            } else if (split.Length == 2) {
                text = split[1];
                level = split[0];
            } else if (split.Length >= 3) {
                for (int i = 2; i < split.Length; i++) {
                    text += split[i];
                }
                code = split[1];
                level = split[0];
            }
            Message = text;
            if (code != null) {
                Code = code;
            }
            if (level != null) {
                try {
                    Level = StringEnumerator<SuppCaseMsgLevel>.Parse(level);
                } catch (Exception) {
                    // If bad string, do not modify Level.
                }
            }
        }

        public String Code {
            set { mCode = value; }
            get { return mCode; }
        }

        public SuppCaseMsgLevel Level {
            set { mLevel = value; }
            get { return mLevel; }
        }
        
        public String Message {
            set { mMessage = value; }
            get { return mMessage; }
        }

        public override String ToString() {
            return String.Format("{0}:{1}:{2}", Level.ToString(), Code, Message);
        }

    }
} 
