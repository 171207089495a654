// Stand-in for GameSparks.Api.Messages.ScriptMessage (GameSparks client SDK): a message a server script
// pushes to the player. The server stand-in pushes none, so Listener is never raised.
namespace GameSparks.Api.Messages
{
    public partial class ScriptMessage
    {
        public static Action<ScriptMessage> Listener;

        public string ExtCode { get; private set; }

        public string MessageId { get; private set; }
    }
}
