/*
 * An empty key falls back to the attached label's text. The key is then resolved through
 * LocalizationProxy, or used verbatim when no proxy instance exists.
 */
using UnityEngine;
using Torravan;

public class NGUILocalize : UILocalize {
	protected override void OnLocalize(){
		if (string.IsNullOrEmpty(key))
		{
			UILabel lbl = GetComponent<UILabel>();

			if ( lbl != null )
			{
				key = lbl.text;
			}
		}
		if (!string.IsNullOrEmpty(key))
		{
			if( SingletonMono<LocalizationProxy>.instance != null ){
				value = SingletonMono<LocalizationProxy>.instance.GetKey(key, new string[0]);
			}else{
				value = key;
			}
		}
	}
}
