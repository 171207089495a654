// Stand-in for UnityEngine.WWWForm (Unity engine): files added to a form; `data`/`headers` give the multipart request
// body, `Parts` the parts as added (for the UniRx ObservableWWW stand-in and the backend stand-in).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public partial class WWWForm
    {
        // One form part as added.
        public sealed class Part
        {
            public string FieldName;
            public byte[] Data;
            public string FileName;
            public string MimeType;
        }

        readonly List<Part> m_Parts = new List<Part>();
        readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");

        public IReadOnlyList<Part> Parts { get { return m_Parts; } }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Parts.Add(new Part
            {
                FieldName = fieldName,
                Data = contents,
                FileName = fileName ?? fieldName + ".dat",
                MimeType = mimeType ?? "application/octet-stream"
            });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = "multipart/form-data; boundary=\"" + m_Boundary + "\"";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                foreach (var p in m_Parts)
                {
                    Write(ms, "--" + m_Boundary + "\r\n"
                        + "Content-Disposition: form-data; name=\"" + p.FieldName + "\"; filename=\"" + p.FileName + "\"\r\n"
                        + "Content-Type: " + p.MimeType + "\r\n\r\n");
                    ms.Write(p.Data, 0, p.Data.Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
