using System;
using System.IO;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.PSV;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The cost-estimate folder beside a case (named after the case, joined with a backslash)
    /// in the engine's auxiliary file actions: cascading the backups and cleaning the recovery copy
    /// (EconomicAuxiliaryFilesProvider, which HysysApplication.DoFileAction calls), and restoring the
    /// relief-valve database (.mdb) beside a case from its recovery copy (PSVAuxiliaryFilesProvider).
    /// </summary>
    public class CostRecoveryTests : IDisposable
    {
        private readonly string _cases = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rvx-j11-" + Guid.NewGuid().ToString("N"), "cases")).FullName;

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(_cases), true);
        }

        // The folder the provider derives for "<cases>/<name>.hsc".
        private string CostFolder(string name)
        {
            return _cases + @"\" + name;
        }

        private static void Touch(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
        }

        private static EconomicAuxiliaryFilesProvider Provider(IHysysAppSession session)
        {
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(session);
            return new EconomicAuxiliaryFilesProvider(container);
        }

        [Fact]
        public void CascadeMovesTheBackupOnAndCopiesTheCaseFolder()
        {
            Touch(Path.Combine(CostFolder("plant"), "S1", "S1.izp"));
            Touch(Path.Combine(CostFolder("plant.0"), "S1", "old.izp"));
            // The oldest backup, which the cascade replaces, holds a file that is not a scenario's.
            Touch(Path.Combine(CostFolder("plant.1"), "S1", "notes.txt"));

            Provider(new HysysAppSession(new HysysEngineStore())).CascadeBackups(Path.Combine(_cases, "plant.hsc"), 2);

            Assert.True(File.Exists(Path.Combine(CostFolder("plant.1"), "S1", "old.izp")));
            Assert.False(File.Exists(Path.Combine(CostFolder("plant.1"), "S1", "notes.txt")));
            Assert.True(File.Exists(Path.Combine(CostFolder("plant.0"), "S1", "S1.izp")));
            Assert.False(File.Exists(Path.Combine(CostFolder("plant.0"), "S1", "old.izp")));
            Assert.True(File.Exists(Path.Combine(CostFolder("plant"), "S1", "S1.izp")));
        }

        [Fact]
        public void CleaningTheRecoveryCopyRemovesOnlyScenarioFilesAndEmptiedFolders()
        {
            Touch(Path.Combine(CostFolder("rec"), "S1", "S1.IZP"));
            Touch(Path.Combine(CostFolder("rec"), "S1", "S1.szp"));
            Touch(Path.Combine(CostFolder("rec"), "S2", "S2.izp"));
            Touch(Path.Combine(CostFolder("rec"), "S2", "PROJECT.LCK"));
            Touch(Path.Combine(CostFolder("rec"), "cost.log"));

            Provider(new HysysAppSession(new HysysEngineStore())).DeleteRecoveredFiles(Path.Combine(_cases, "rec.hsc"));

            Assert.False(Directory.Exists(Path.Combine(CostFolder("rec"), "S1")));
            Assert.False(File.Exists(Path.Combine(CostFolder("rec"), "S2", "S2.izp")));
            Assert.True(File.Exists(Path.Combine(CostFolder("rec"), "S2", "PROJECT.LCK")));
            Assert.True(File.Exists(Path.Combine(CostFolder("rec"), "cost.log")));
        }

        [Fact]
        public void AFailedRestoreOfTheReliefValveDatabaseKeepsTheCasesOwn()
        {
            string caseMdb = Path.Combine(_cases, "plant.mdb");
            string recoveryMdb = Path.Combine(_cases, "plant.rec.mdb");
            File.WriteAllText(caseMdb, "case");
            File.WriteAllText(recoveryMdb, "recovered");
            var provider = new PSVAuxiliaryFilesProvider(new UnityContainer());

            // The recovery copy is held open by another program, so it cannot be copied.
            using (new FileStream(recoveryMdb, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                provider.RestoreRecoveryFiles(Path.Combine(_cases, "plant.hsc"), Path.Combine(_cases, "plant.rec.hsc"));
            }
            Assert.Equal("case", File.ReadAllText(caseMdb));

            provider.RestoreRecoveryFiles(Path.Combine(_cases, "plant.hsc"), Path.Combine(_cases, "plant.rec.hsc"));
            Assert.Equal("recovered", File.ReadAllText(caseMdb));
            Assert.False(File.Exists(recoveryMdb));
        }
    }
}
