/*
 * Empty interface and class with no members.
 */
namespace UI.Core.Communication.ResponseParsers
{
    public interface ILogInListResponseParser
    {
    }

    public class LogInListResponseParser : ILogInListResponseParser
    {
    }
}
