/*
 * Empty interface with no members.
 */
namespace UI.Core.Communication.ResponseValidators
{
    public interface ILogInListResponseValidator
    {
    }
}
