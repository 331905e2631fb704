/*
 * Empty validator, declared in the FMB.Configurator.ResponseValidators namespace.
 */
using UI.Core.Communication.ResponseValidators;

namespace FMB.Configurator.ResponseValidators
{
    public class LogInListResponseValidator : ILogInListResponseValidator
    {
    }
}
