/*
 * Loads three named-rectangle tables from XML text assets in Resources and looks names up across
 * them. LoadGUIDataFromXML drops any earlier tables and rebuilds all three through LoadGUIXML. It
 * must run before GetSrGuiItemRect, because the static dictionaries start as null.
 * GetSrGuiItemRect searches the tables in a fixed order and returns the first match as a Rect.
 */
using System.Xml;
using System.Collections.Generic;

using UnityEngine;

namespace AssemblyCSharp
{
	public static class GUIDataManager
	{
	
		/// <summary>
		/// This table is searched first, so a name it holds wins over the same name in srGUI2 or
		/// srGUI3.
		/// </summary>
		public static Dictionary<string, GUIBounds> srGUI = null;
		
		public static Dictionary<string, GUIBounds> srGUI2 = null;

		public static Dictionary<string, GUIBounds> srGUI3 = null;
			
	
		public static void LoadGUIDataFromXML()
		{
			if (srGUI != null)
			{
				srGUI.Clear();
				srGUI = null;
			}
			
			if (srGUI2 != null)
			{
				srGUI2.Clear();
				srGUI2 = null;
			}

			if (srGUI3 != null)
			{
				srGUI3.Clear();
				srGUI3 = null;
			}
			
			srGUI = LoadGUIXML("sr_gui_data");
			srGUI2 = LoadGUIXML("sr_gui2_data");
			srGUI3 = LoadGUIXML("sr_gui3_data");
			
		}
		
		
		/// <summary>
		/// 获得图片的区域，切出来的图片的位置
		/// </summary>
		public static Rect GetSrGuiItemRect(string name)
		{
			GUIBounds bounds = default(GUIBounds);
			if(srGUI.ContainsKey(name))
			{
				bounds = srGUI[name];					
			}
			else if(srGUI2.ContainsKey(name))
			{
				bounds = srGUI2[name];					
			}
			else if(srGUI3.ContainsKey(name))
			{
				bounds = srGUI3[name];	
			}	
			// A name found in no table falls through with default(GUIBounds) left in bounds.
			return new Rect( bounds.Left, bounds.Top, bounds.Width, bounds.Height );
		}

		private static Dictionary<string, GUIBounds> LoadGUIXML( string xmlName )
		{
		
			Dictionary<string, GUIBounds> guiItems = new Dictionary<string, GUIBounds>();
			TextAsset xmltext;
				
			xmltext = (TextAsset) Resources.Load ("raw/"+xmlName, typeof(TextAsset));

			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs or entities named in the XML are not fetched.
			doc.XmlResolver = null;
			doc.LoadXml(xmltext.text);
			// Leading siblings, such as the XML declaration, are skipped until the GUIData element
			// is reached; if there is none, an empty dictionary is returned.
			XmlNode root = doc.FirstChild;
			while (root != null && root.Name != "GUIData") root = root.NextSibling;
			if (root != null) 
			{
				XmlNode node = root.FirstChild;
				while (node != null)
				{
					// A non-numeric coordinate leaves that field 0 because int.TryParse fails.
					string name = node.Attributes["name"].InnerText;
					int left ,top, width ;
					int height =0;
					int.TryParse(node.Attributes["left"].InnerText, out left);
					int.TryParse(node.Attributes["top"].InnerText, out top);
					int.TryParse(node.Attributes["width"].InnerText, out width);
					int.TryParse(node.Attributes["height"].InnerText, out height);
					
					// A duplicate name makes Add throw; the error is logged with the file and
					// name, and the first entry is kept.
					try{
						guiItems.Add(name, new GUIBounds() { Left = left, Top = top, Width = width, Height = height });
						
					} catch (System.Exception e){
						
						UnityEngine.Debug.Log(e.Message);
						UnityEngine.Debug.Log("file: '"+ xmlName+".xml' layerName: " + name);
						
					}
										
					node = node.NextSibling;
				}
			}
			return guiItems;
		}

		
	}
}
