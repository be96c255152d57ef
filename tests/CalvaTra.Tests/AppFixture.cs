using Microsoft.AspNetCore.Mvc.Testing;

namespace CalvaTra.Tests;

/// <summary>
/// The program's own host, built by Program.cs against the PostgreSQL that .ci/run starts.
/// </summary>
public class AppFixture : WebApplicationFactory<Program>
{
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}
