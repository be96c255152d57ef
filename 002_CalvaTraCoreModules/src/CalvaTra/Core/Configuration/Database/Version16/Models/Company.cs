/*
 * Stored company record with its database connection string, legacy server number and URLs, plus a
 * parsed connection object built on demand and not mapped to a column.
 */
namespace CalvaTra.Core.Configuration.Database.Version16.Models;

using System.ComponentModel;
using CalvaTra.DataModels;
using CalvaTra.Core.Modules.Configuration.Companies.Models;
using System.ComponentModel.DataAnnotations.Schema;

public class Company : BaseNamedModel
{
    public string Id { get; set; }

    private PostgresConnectionInfo? connection;

    public string ConnectionString { get; set; }
    public int LegacyServerNumber { get; set; } = 1;

    [DisplayName("CRAM Database Number")]
    public int Number { get; set; }
    public string FmtVersion { get; set; }
    public string ClientAppUrl { get; set; }
    public string PublicUrl { get; set; }

    public string GalaxyCompanyId { get; set; }

    [HotChocolate.GraphQLIgnore]
    public List<User> DefaultUsers { get; set; }

    [NotMapped]
    public PostgresConnectionInfo DatabaseConnection
    {
        // Parsed once from ConnectionString and cached; later changes to ConnectionString are not
        // seen unless the setter replaces it.
        get => connection ?? (connection = new PostgresConnectionInfo(ConnectionString));
        set => connection = value;
    }
}
