/*
 * Builds the application's shared Unity container in a static constructor, which runs once on
 * first access to Container, so every type here is registered before anything can resolve from it.
 * Types added with RegisterType get a new instance on each resolve, while the visibility
 * dependence and the rule dependency creator are registered as singletons and so are shared by
 * everyone who resolves them.
 */
using Configuration.Generator.Interpreters;
using Configuration.Generator.Services;
using Configuration.Generator.Shared.Services;
using FMB.Configurator.ResponseValidators;
using Unity;
using UI.Core.Communication.ResponseHandlers;
using UI.Core.Communication.ResponseParsers;
using UI.Core.Communication.ResponseValidators;
using UI.Core.Controls.Dependencies;
using UI.Core.Factory;

namespace UI.Core.Container
{
    public static class DependencyFactory
    {
        public static IUnityContainer Container { get; }

        static DependencyFactory()
        {
            Container = new UnityContainer();

            Container.RegisterType<ILogInListResponseValidator, LogInListResponseValidator>();
            Container.RegisterType<ILogInListResponseHandler, LogInListResponseHandler>();
            Container.RegisterType<ILogInListResponseParser, LogInListResponseParser>();
            Container.RegisterType<IExtensionsService, ExtensionsService>();
            Container.RegisterType<IRuleMessageCreator, RuleMessageCreator>();
            Container.RegisterSingleton<IVisibilityDependence, VisibilityDependence>();
            Container.RegisterSingleton<IRuleDependencyCreator, RuleDependencyCreator>();
            Container.RegisterType<IHardwareVersionInterpreter, HardwareVersionInterpreter>();
        }
    }
}
