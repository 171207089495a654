/*
 * GameSparks timer driven from outside by Update, which takes a tick count as a long.
 */
namespace GameSparks.Platforms
{
    public interface IControlledTimer : IGameSparksTimer
    {
        void Update(long ticks);
    }
}
