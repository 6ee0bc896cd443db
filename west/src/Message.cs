using System;

namespace west
{
    /// <summary>
    /// This class is used to return multiple informational messages and warnings
    /// about a calculation.
    /// </summary>

    [Serializable()]
    public class Message
    {
        #region Member Variables
        /// <summary>
        /// Each field keeps its type's default value when a constructor does not set it.
        /// </summary>
        private MsgContext mContext;
        private MsgSeverity mSeverity;
        private string mText;
        #endregion


        #region Constructors
        /// <summary>
        /// Construct a Message from a string.
        /// </summary>
        /// <param name="msg"> The message as a string</param>
        public Message(string msg)
        {
            // Context and severity stay at the default values of their types.
            mText = msg;
        }

        /// <summary>
        /// Construct a message from a string and context.
        /// </summary>
        /// <param name="ctx"> The context of the message</param>
        /// <param name="msg"> The message as a string</param> 
        public Message(MsgContext ctx, string msg)
        {
            // Severity stays at the default value of its type.
            mText = msg;
            mContext = ctx;
        }

        /// <summary>
        /// Construct a message from severity type, string, and context.
        /// </summary>
        /// <param name="ctx"> The context of the message</param> 
        /// <param name="svr"> The severity level, Critical is most severe, Info the least</param> 
        /// <param name="msg"> String that contains the message</param> 
        public Message(MsgContext ctx, MsgSeverity svr, string msg)
        {
            mText = msg;
            mContext = ctx;
            mSeverity = svr;
        }
        #endregion

        #region Accessor Methods
        /// <summary>
        /// Return the Message context.
        /// </summary>
        /// <returns>Returns the message context.</returns>
        public MsgContext Context
        {
            // Read-only. A message cannot be changed after construction.
            get { return mContext; }
        }

        /// <summary>
        /// Returns the Message severity level.
        /// </summary>
        /// <returns>Returns the message severity level.</returns>
        public MsgSeverity Severity
        {
            get { return mSeverity; }
        }

        /// <summary>
        /// Returns the message text.
        /// </summary>
        /// <returns>Returns the message text.</returns>
        public string Text
        {
            get { return mText; }
        }

        #endregion
    }
}
