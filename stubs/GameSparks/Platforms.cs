// Stand-in for GameSparks.IGameSparksTimer and IGameSparksWebSocket (GameSparks client SDK): the
// platform hooks the game's src/GameSparks/Platforms interfaces extend. The in-process client needs
// no timer or socket, so nothing implements them and they declare no members.
namespace GameSparks
{
    public partial interface IGameSparksTimer
    {
    }

    public partial interface IGameSparksWebSocket
    {
    }
}
