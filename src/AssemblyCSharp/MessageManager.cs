/*
 * Reads key and text pairs from the XML text resource "raw/Messages" into a static dictionary and
 * looks them up by key. GetMessage loads the dictionary on first use, whenever it is still empty,
 * so LoadMessages need not be called first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
namespace AssemblyCSharp
{
	public static class MessageManager
	{
		private static Dictionary<string,string> mMessageList = new Dictionary<string, string> ();

		public static void LoadMessages()
		{
			TextAsset lTextAsset = (TextAsset)Resources.Load("raw/Messages", typeof(TextAsset));
			XmlDocument lXMLDoc = new XmlDocument ();
			lXMLDoc.LoadXml (lTextAsset.text);
			// Walks the top-level nodes to find the first one named Messages; if there is none,
			// nothing is loaded.
			XmlNode lNode = lXMLDoc.FirstChild;
			for (; lNode != null; lNode = lNode.NextSibling) {
				if(lNode.Name == "Messages")
					break;
			}
			if (lNode != null) {
				for(XmlNode node = lNode.FirstChild; node != null; node = node.NextSibling){
					string lKey = node.Attributes["key"].InnerText;
					string lValue = node.InnerText;
					try{
						// A repeated key makes Add throw; the error is logged and the first value
						// is kept.
						mMessageList.Add (lKey, lValue);
					}catch(System.Exception error){
						Debug.Log(error.Message);
					}
				}
			}
		}

		public static string GetMessage(string key)
		{
			if (mMessageList.Count == 0)
				LoadMessages ();

			if(mMessageList.ContainsKey(key))
				return mMessageList[key];
			else
				return "["+key+"]";
		}
	}
}
