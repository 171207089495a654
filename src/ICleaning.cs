/*
 * Entity that reports through a read-only flag whether it should be cleaned.
 */
using AI;

public interface ICleaning : IEntity
{
	bool ShouldClean { get;}
}
