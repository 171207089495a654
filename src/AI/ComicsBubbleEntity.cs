/*
 * Wraps a ComicsBubble so behaviours can fetch it from a customer's entity container.
 */
namespace AI {
    public class ComicsBubbleEntity : IEntity {
        public ComicsBubbleEntity(ComicsBubble comicsBubble) {
            ComicsBubble = comicsBubble;
        }

        public ComicsBubble ComicsBubble { get; private set; }
    }
}
