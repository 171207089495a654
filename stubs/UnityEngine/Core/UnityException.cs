// Stand-in for UnityEngine.UnityException (Unity engine).
namespace UnityEngine
{
    public partial class UnityException : Exception
    {
        public UnityException() : base("A Unity Runtime error occurred!") { }

        public UnityException(string message) : base(message) { }

        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
