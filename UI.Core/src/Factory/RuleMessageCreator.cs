/*
 * Pairs an interface with a class that implements it; neither declares members.
 */
namespace UI.Core.Factory
{
    public interface IRuleMessageCreator
    {
    }

    public class RuleMessageCreator : IRuleMessageCreator
    {
    }
}
