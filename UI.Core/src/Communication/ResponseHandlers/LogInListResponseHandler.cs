/*
 * Empty interface and class with no members.
 */
namespace UI.Core.Communication.ResponseHandlers
{
    public interface ILogInListResponseHandler
    {
    }

    public class LogInListResponseHandler : ILogInListResponseHandler
    {
    }
}
