// Maps the old Unity and service-locator namespaces onto the NuGet packages (Unity 5, CommonServiceLocator 2). Unity 5
// moved ResolverOverride to Unity.Resolution. The other old namespaces below are imported by some files that use nothing
// from them. TryResolve, the one member used from the old Microsoft.Practices.Unity, is in the Prism stand-in
// (stubs/Microsoft.Practices.Composite).
global using Unity.Resolution;

namespace Microsoft.Practices.ObjectBuilder2 { }
namespace Microsoft.Practices.Unity.Utility { }
namespace Microsoft.Practices.ServiceLocation { }
