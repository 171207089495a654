/*
 * GameSparks web socket whose close, open, error and message events are fired through the Trigger
 * methods. It is pumped by Update, which returns a bool, and identified by an integer SocketId.
 */
namespace GameSparks.Platforms
{
    public interface IControlledWebSocket : IGameSparksWebSocket
    {
        void TriggerOnClose();
        void TriggerOnOpen();
        void TriggerOnError(string message);
        void TriggerOnMessage(string message);
        bool Update();
        int SocketId { get; }
    }
}
