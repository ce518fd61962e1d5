/*
 * Checks that a database service created without connection settings has no layer and offers
 * PostgreSQL as its only adapter. Applying the settings of that adapter then makes the PostgreSQL
 * structural layer available.
 */
using System.Linq;
using Jalvirio.Fdm.Common.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.DatabaseService;
using Jalvirio.Fdm.Common.Interfaces.Enums;
using Jalvirio.Fdm.Database.PostgreSqlAdapter;
using Xunit;

namespace Fdm.Tests.DatabaseServiceTests
{
    public class DatabaseServiceTests
    {
        [Fact]
        public void WithoutALicense_OnlyPostgreSqlIsOffered_AndItsSettingsSelectThePostgreSqlAdapter()
        {
            var service = new Jalvirio.Fdm.Common.DatabaseService.DatabaseService((IDatabaseConnectionSetting)null);
            Assert.False(service.IsDatabaseLayerAvailable);

            var adapters = service.AvailableAdapters.Select(a => a.AdapterType).ToList();
            var setting = service.GetConnectionSetting(DatabaseAdapterType.PostgreSql);

            Assert.Equal(DatabaseAdapterType.PostgreSql, Assert.Single(adapters));
            Assert.IsType<PostgreConnectionSetting>(setting);
            // Applying the default settings must succeed and is the step that creates the layer.
            Assert.True(service.ChangeConnectionSettings(setting));
            Assert.True(service.IsDatabaseLayerAvailable);
            // The layer is identified by its type name.
            Assert.Equal("PostgreStructuralDatabaseLayer", service.StructuralDatabaseLayer.GetType().Name);
        }
    }
}
