/*
 * A request object that is advanced by Tick with a float delta time.
 */
namespace Cloud
{
    public interface IRequest
    {
        void Tick( float deltaTime );
    }
}
