using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.AddInContracts;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J23: the contracts the case gives add-ins. A transfer from the online add-in marks the case
    /// changed under the dirty flag the shell reads before closing or saving (Boolean.314).
    /// </summary>
    public class AddInContractTests
    {
        [Fact]
        public void OnlineTransferMarksTheActiveCaseDirty()
        {
            var session = new HysysAppSession(new HysysEngineStore());
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(session);

            new HysysAOLIntegration(container).ModifiedCase();

            Assert.Equal(1.0, session.GetSpecValueFromSession("Document.0:Boolean.314"));
        }
    }
}
