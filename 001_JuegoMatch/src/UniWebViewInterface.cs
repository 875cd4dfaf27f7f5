using UnityEngine;

/// <summary>
/// Edge insets for even view. Use this to override a view's inset with some specified values.
/// </summary>
[System.Serializable]
public class UniWebViewEdgeInsets {
	/// <summary>
	/// Top offset of the specified view.
	/// </summary>
	public int top;
	/// <summary>
	/// Left offset of the specified view.
	/// </summary>
	public int left;
	/// <summary>
	/// Bottom offset of the specified view.
	/// </summary>
	public int bottom;
	/// <summary>
	/// Right offset of the specified view.
	/// </summary>
	public int right;

	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewEdgeInsets"/> class with four offset values.
	/// </summary>
	/// <param name="aTop">Top offset.</param>
	/// <param name="aLeft">Left offset.</param>
	/// <param name="aBottom">Bottom offset.</param>
	/// <param name="aRight">Right offset.</param>
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
		// Arguments go top, left, bottom, right, not clockwise, so positional callers must follow
		// this order.
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	/// <summary>
	/// Gets the hash code for this instance. This will add top, left, bottom, right and get hash code from it.
	/// </summary>
	/// <returns>The hash code for current instance.</returns> 
	public override int GetHashCode() {
		// Equal insets give equal sums, which keeps hashing consistent with Equals. Distinct
		// insets can collide: (1,0,0,0) and (0,0,0,1) both hash to 1. Large values wrap around in
		// the default unchecked context.
		return (top + left + bottom + right).GetHashCode();
	}
	
	/// <summary>
	/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="UniWebViewEdgeInsets"/>.
	/// </summary>
	/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="UniWebViewEdgeInsets"/>.</param>
	/// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
	/// <see cref="UniWebViewEdgeInsets"/>; otherwise, <c>false</c>.</returns>
	public override bool Equals(object obj) {
		// The exact type check means a subclass instance never equals a base-class instance, even
		// when the offsets match.
		if (obj == null || GetType() != obj.GetType()) {
			return false;
		}
		
		UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;

		return top == inset.top && left == inset.left && bottom == inset.bottom && right == inset.right;
	}

	/// <summary>
	/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="UniWebViewEdgeInsets"/>.
	/// </summary>
	/// <param name="inset1">Left value.</param>
	/// <param name="inset2">Right value.</param>
	/// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
	/// <see cref="UniWebViewEdgeInsets"/>; otherwise, <c>false</c>.</returns>
	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		// ReferenceEquals avoids re-entering this operator. Two nulls compare equal, and a null
		// left side with a non-null right side gives false.
		if (ReferenceEquals(inset1, null)) {
			return ReferenceEquals(inset2, null);
		}
		return inset1.Equals(inset2);
	}

	/// <summary>
	/// Determines whether the specified <see cref="object"/> is not equal to the current <see cref="UniWebViewEdgeInsets"/>.
	/// </summary>
	/// <param name="inset1">Left value.</param>
	/// <param name="inset2">Right value.</param>
	/// <returns><c>true</c> if the specified <see cref="object"/> is different with ;otherwise, the current
	/// <see cref="UniWebViewEdgeInsets"/>, <c>false</c>.</returns>
	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
		// Mirrors the == operator, so the two always return opposite results.
		if (ReferenceEquals(inset1, null)) {
			return !ReferenceEquals(inset2, null);
		}
		return !inset1.Equals(inset2);
	}
}



/// <summary>
/// A structure defining an message send from web view.
/// Used for storage purpose. When your web page send a message to UniWebView, UniWebView will 
/// 1) trigger an <c>onMessageReceived</c> event and 2) store a message object for querying.
/// 
/// 	It consist of following parts:
/// 
/// 		rawMessage: Raw message originally created by web page;
/// 
/// 		scheme: The scheme UniWebView received (i.e. uniwebview://);
/// 
/// 		path: The path of the message. This is usually used as a unique ID of this received message;
/// 
/// 		arg: Dictionary. The object reporesent the url query strings (i.e. args1=a&args2=b...) if any.
/// 
/// The example message of "uniwebview://callback/message?arg1=a&arg2=b" will be parsed to:
/// 
/// 		rawMessage = "uniwebview://callback/message?arg1=a&arg2=b";
/// 
/// 		schema = "uniwebview";
/// 
/// 		path = "callback/message";
/// 
/// 		args = [{"arg1","a"}, {"arg2","b"}];
/// </summary>
public struct UniWebViewMessage {

	/// <summary>
	/// Initializes a new instance of the <see cref="UniWebViewMessage"/> struct with raw message.
	/// Will automatically parse scheme, path and arguments from raw message.
	/// </summary>
	/// <param name="rawMessage">The raw messsage received from web page.</param>
	public UniWebViewMessage(string rawMessage)
		: this() {
		
		// The ": this()" call is needed because a struct constructor cannot use auto-property
		// setters until every field is assigned. It also leaves scheme, path and args null when
		// parsing fails below.
		this.rawMessage = rawMessage;

		string[] schemeParts = rawMessage.Split(new string[]{"://"}, System.StringSplitOptions.None);
		if (schemeParts.Length >= 2) {
			
			scheme = schemeParts[0];

			string chars = string.Empty;
			for (int i = 1; i < schemeParts.Length; i++) {
				chars += schemeParts[i];
			}

			string[] queryParts = chars.Split('?');
			// Only the text before the first '?' is the path. Trailing slashes are dropped, so
			// "callback/message/" and "callback/message" give the same path.
			path = queryParts[0].TrimEnd('/');
			// args is created whenever the scheme parses, so a message with no query gets an empty
			// dictionary rather than null.
			args = new System.Collections.Generic.Dictionary<string, string>();
			if (queryParts.Length > 1) {
				foreach (string part in queryParts[1].Split('&')) {
					string[] pair = part.Split('=');
					// A part with no '=' is skipped, and a repeated key keeps its last value. Only
					// the value is URL-unescaped, never the key.
					if (pair.Length > 1) {
						args[pair[0]] = WWW.UnEscapeURL(pair[1]);
					}
				}
			}
		}
		else {
			// Nothing is thrown. The struct is still built, with only rawMessage set.
			Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
		}
	}

	/// <summary>
	/// Gets the raw message.
	/// </summary>
	/// <value>The raw message.</value>
	public string rawMessage { get; private set; }

	/// <summary>
	/// Gets the scheme.
	/// </summary>
	/// <value>The scheme.</value>
	public string scheme { get; private set; }
	
	/// <summary>
	/// Gets the path.
	/// </summary>
	/// <value>The path.</value>
	public string path { get; private set; }
	
	/// <summary>
	/// Gets the arguments.
	/// </summary>
	/// <value>The arguments.</value>
	public System.Collections.Generic.Dictionary<string, string> args { get; private set; }
}
