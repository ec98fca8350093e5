/*
 * Holds the OpenGL version, vendor, renderer and extensions as settable strings.
 */
namespace Common.Utils
{
    public class OpenGLInfo
    {
        public string Version { get; set; }
        public string Vendor { get; set; }
        public string Renderer { get; set; }
        public string Extensions { get; set; }
    }
}
