// Stand-in for the AspenCxs view-model module (BelneLia.AspenCxs.CxsViewModel): loaded by the shell's module catalog.
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.AspenCxs.CxsViewModel
{
    /// <summary>The view-model layer needs no application-wide registration: each form container registers its own provider and shared parameters.</summary>
    public partial class CxsViewModelModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
