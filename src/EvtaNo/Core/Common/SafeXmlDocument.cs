/*
 * XmlDocument with XmlResolver cleared, so external entities and DTDs are not resolved.
 */
using System.Xml;

namespace EvtaNo.Core.Common
{
	public class SafeXmlDocument : XmlDocument
	{
		public SafeXmlDocument()
		{
			this.XmlResolver = null;
		}
	}
}
