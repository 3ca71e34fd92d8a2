// Stand-in for UnityEngine.WWWForm (Unity engine): form fields for a POST. With binary data the
// body is multipart/form-data, otherwise application/x-www-form-urlencoded; data is the body and
// headers holds its Content-Type.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
	/// <summary>
	/// Builds the request body lazily and caches it until another field or file is added, so data
	/// and headers come from one body and share one multipart boundary.
	/// </summary>
	public class WWWForm
	{
		readonly List<(string name, string value)> _fields = new List<(string, string)>();
		readonly List<(string name, byte[] contents, string fileName, string mimeType)> _files = new List<(string, byte[], string, string)>();
		HttpContent _content;

		public void AddField(string fieldName, string value)
		{
			_fields.Add((fieldName, value ?? ""));
			_content = null;
		}

		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			_files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
			_content = null;
		}

		HttpContent Content
		{
			get
			{
				if (_content != null)
					return _content;
				if (_files.Count == 0)
					return _content = new FormUrlEncodedContent(_fields.ConvertAll(f => new KeyValuePair<string, string>(f.name, f.value)));
				var multipart = new MultipartFormDataContent();
				foreach (var f in _fields)
					multipart.Add(new StringContent(f.value), f.name);
				foreach (var f in _files)
				{
					var part = new ByteArrayContent(f.contents);
					part.Headers.ContentType = new MediaTypeHeaderValue(f.mimeType);
					multipart.Add(part, f.name, f.fileName);
				}
				return _content = multipart;
			}
		}

		public byte[] data => Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();

		public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", Content.Headers.ContentType.ToString() } };
	}
}
