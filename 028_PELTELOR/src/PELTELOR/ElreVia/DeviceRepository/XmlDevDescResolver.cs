/*
 * Resolves external entities only for loopback URIs, fetching them with WebRequest. Any other URI
 * yields null instead of a stream.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;

namespace PELTELOR.ElreVia.DeviceRepository {
	internal class XmlDevDescResolver : XmlUrlResolver {
		public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn) {

			if (!absoluteUri.IsLoopback) {
				return null;
			}

			return WebRequest.Create(absoluteUri).GetResponse().GetResponseStream();
		}
	}
}
