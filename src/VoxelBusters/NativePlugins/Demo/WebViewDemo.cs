/*
 * Serialized inspector inputs for a web view demo: URL, HTML, JavaScript, eval text and schemes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VoxelBusters.NativePlugins.Demo
{
	public class WebViewDemo : NPDisabledFeatureDemo 
	{
		#region Fields

		[SerializeField]
		private		string					m_url;

		[SerializeField]
		[Multiline (6)]
		private		string					m_HTMLString;

		[SerializeField]
		private		string					m_javaScript;

		[SerializeField]
		private		string					m_evalString;

		/// <summary>
		/// Three schemes by default; Inspector-saved values override this initializer.
		/// </summary>
		[SerializeField]
		private		string[]				m_schemeList	= new string[] { "unity", "mailto", "tel" };

		#endregion
	}
}
