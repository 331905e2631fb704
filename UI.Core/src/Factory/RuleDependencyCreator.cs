/*
 * Pairs an interface with a class that implements it; neither declares members.
 */
namespace UI.Core.Factory
{
    public interface IRuleDependencyCreator
    {
    }

    public class RuleDependencyCreator : IRuleDependencyCreator
    {
    }
}
