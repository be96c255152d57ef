/*
 * Stores, parses and selects signed license keys. Keys arrive as JWT strings from GalaxyService
 * (RefreshKeys) or from a caller (AddKeys). They are decoded by ParseJwt, mapped to LicenseKey by
 * ParsePrincipal and saved as database rows, and every read goes back through the same parse path.
 * The key for this machine is cached in a static field guarded by a lock, and adding keys clears
 * it so the next GetCurrentKey reloads it.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Events;
using CalvaTra.Core.Modules.Configuration.Galaxy.Events;
using CalvaTra.Core.Modules.Configuration.Galaxy.Services;
using CalvaTra.Core.Modules.Configuration.Licensing.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using ApplicationModels = CalvaTra.Core.Configuration.Database.ApplicationModels;

namespace CalvaTra.Core.Modules.Configuration.Licensing.Services;

public class LicenseKeyService
{
    /// <summary>
    /// Static, so every instance shares one cached key and one lock however the service is scoped.
    /// </summary>
    private static readonly object CurrentLicenseLock = new();
    /// <summary>
    /// Null both before loading and when no usable key was found, so a miss queries the database
    /// again on the next call.
    /// </summary>
    private static LicenseKey? _currentLicenseKey;

    private readonly IDbContextFactory<ApplicationDbContext> appDbFactory;
    private readonly PublicKeyService publicKeyService;
    private readonly GalaxyService galaxyService;
    private readonly MachineInfoService machineInfoService;
    private readonly EventBus eventBus;

    public LicenseKeyService(
        IDbContextFactory<ApplicationDbContext> appDbFactory,
        PublicKeyService publicKeyService,
        GalaxyService galaxyService,
        MachineInfoService machineInfoService,
        EventBus eventBus
    )
    {
        this.appDbFactory = appDbFactory;
        this.publicKeyService = publicKeyService;
        this.galaxyService = galaxyService;
        this.machineInfoService = machineInfoService;
        this.eventBus = eventBus;
    }

    public async Task RefreshKeys()
    {
        var keys = await this.galaxyService.GetKeys();

        // An empty answer leaves the stored keys and the cached key untouched.
        if (!keys.Any())
        {
            return;
        }

        await this.AddKeys(keys);
    }

    public async Task AddKeys(IEnumerable<string> licenseKeys)
    {
        // Parsed with validate: false, which turns off the audience and signing-key checks in
        // ParseJwt. Each token is decoded, its claims are mapped, and the result is copied into a
        // row keyed by the license's Galaxy id.
        var keys = licenseKeys
            .Select(keyJwt => ParsePrincipal(ParseJwt(keyJwt, validate: false), keyJwt))
            .Select(k => new CalvaTra.Core.Configuration.Database.ApplicationModels.LicenseKey
            {
                Id = k.GalaxyId,
                Added = k.Added,
                Expiration = k.Expiration,
                MachineId = k.MachineId,
                Key = k.Contents,
                Updated = DateTime.Now
            })
            .ToList();

        var db = this.appDbFactory.CreateDbContext();
        db.Keys.AddRange(keys);
        await db.SaveChangesAsync();

        // The cache is cleared only after the save. Clearing it earlier could let a concurrent
        // GetCurrentKey reload the old key before the new rows exist.
        lock (CurrentLicenseLock)
        {
            _currentLicenseKey = null;
        }

        // Subscribers hear of the new keys only after the rows are saved and the cache is cleared.
        await eventBus.PublishAsync(new GalaxyKeysReceivedEvent());
    }

    /// <summary>
    /// Parsing runs lazily in Select after ToList, so a malformed row throws when the caller
    /// enumerates the result, not here. It uses no audience or signing-key checks.
    /// </summary>
    public async Task<IEnumerable<LicenseKey>> GetKeys() =>
        (
            await this.appDbFactory
                .CreateDbContext()
                .Keys.OrderByDescending(k => k.Expiration)
                .AsNoTracking()
                .ToListAsync()
        ).Select(k => this.ParseKey(k, false));

    public async Task<LicenseKey?> GetKey(Guid id)
    {
        var key = await this.appDbFactory
            .CreateDbContext()
            .Keys.AsNoTracking()
            .SingleOrDefaultAsync(k => k.Id == id);

        return key is null ? null : this.ParseKey(key, false);
    }

    /// <summary>
    /// Among rows whose MachineId equals this machine's hardware id and whose Expiration is still
    /// ahead, the most recently Added wins, even if an older row expires later. The query runs
    /// inside the lock, so concurrent callers wait for a single load. Only this reader parses with
    /// full validation, and a parse failure returns null without caching anything.
    /// </summary>
    public LicenseKey? GetCurrentKey()
    {
        lock (CurrentLicenseLock)
        {
            if (_currentLicenseKey is not null)
            {
                return _currentLicenseKey;
            }

            var machineId = this.machineInfoService.GetMachineIdPublic();
            var now = DateTime.Now;
            var latestKey = this.appDbFactory
                .CreateDbContext()
                .Keys.AsNoTracking()
                .OrderByDescending(k => k.Added)
                .FirstOrDefault(k => k.MachineId == machineId && k.Expiration > now);

            if (latestKey is null)
            {
                return null;
            }

            try
            {
                _currentLicenseKey = this.ParseKey(latestKey);
                return _currentLicenseKey;
            }
            catch (Exception)
            {
                _currentLicenseKey = null;
                return null;
            }
        }
    }

    /// <summary>
    /// Missing machine or id claims give null. Owner, nbf, exp and server id are read with ! and
    /// parsed, so if one is absent or has a malformed Guid, number or date, the method throws.
    /// Repeated claims carry lists, and the claim types for package and company details are built
    /// from the listed ids.
    /// </summary>
    private static LicenseKey? ParsePrincipal(ClaimsPrincipal principal, string jwt)
    {
        var machineId = principal.GetValue("CalvaTra:Machine");

        if (machineId is null)
        {
            return null;
        }

        var idValue = principal.GetValue("CalvaTra:Id");

        if (idValue is null)
        {
            return null;
        }

        var id = Guid.Parse(idValue);
        var version = principal.GetValue("CalvaTra:Version") ?? "";

        var packageIds = principal.GetValues("CalvaTra:Packages");
        var packages = new List<LicensePackage>();

        // Example: a Packages claim of X leads to reads of CalvaTra:Package:X:Name and of every
        // CalvaTra:Package:X:Features claim.
        foreach (var packageId in packageIds)
        {
            var packageName = principal.GetValue($"CalvaTra:Package:{packageId}:Name");
            var featureIds = principal.GetValues(
                $"CalvaTra:Package:{packageId}:Features"
            );

            packages.Add(
                new LicensePackage
                {
                    Id = Guid.Parse(packageId),
                    Name = packageName ?? "unknown package",
                    FeatureIds = featureIds.Select(Guid.Parse).ToList()
                }
            );
        }

        var companyIds = principal.GetValues("CalvaTra:Companies");
        var companies = new List<LicenseCompany>();

        foreach (var companyId in companyIds)
        {
            var companyFeatures = new List<LicenseCompanyFeature>();
            var featureIds = principal.GetValues(
                $"CalvaTra:Company:{companyId}:Features"
            );

            foreach (var featureId in featureIds)
            {
                var featureExpiration = principal.GetValue(
                    $"CalvaTra:Company:{companyId}:Feature:{featureId}:Expiration"
                );

                companyFeatures.Add(
                    new LicenseCompanyFeature
                    {
                        FeatureId = Guid.Parse(featureId),
                        Expiration = featureExpiration == null
                            ? null
                            : DateTime.Parse(featureExpiration)
                    }
                );
            }

            var companyName = principal.GetValue(
                $"CalvaTra:Company:{companyId}:Name"
            );

            // TryParse's result is ignored, so a missing or non-numeric value leaves
            // allocatedUsers at 0.
            int.TryParse(
                principal.GetValue($"CalvaTra:Company:{companyId}:AllocatedUsers"),
                out var allocatedUsers
            );

            companies.Add(
                new LicenseCompany
                {
                    Id = Guid.Parse(companyId),
                    Name = companyName ?? "",
                    Features = companyFeatures,
                    AllocatedUsers = allocatedUsers
                }
            );
        }

        var ownerId = Guid.Parse(principal.GetValue("CalvaTra:Owner")!);

        var owner = new LicenseOwner
        {
            Id = ownerId,
            Name = principal.GetValue("CalvaTra:Owner:Name")!
        };

        // nbf and exp are Unix seconds, read as UTC. For example, an nbf of 86400 gives one day
        // after the epoch.
        var nbfInt = int.Parse(principal.GetValue("nbf")!);
        var added = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(nbfInt);

        var expInt = int.Parse(principal.GetValue("exp")!);
        var expiration = new DateTime(
            1970,
            1,
            1,
            0,
            0,
            0,
            DateTimeKind.Utc
        ).AddSeconds(expInt);

        // Only the exact lowercase string "true" marks a backup key.
        var isBackup = principal.GetValue("CalvaTra:IsBackup") == "true";
        var backupFor = principal.GetValue("CalvaTra:BackupFor:MachineId");

        var serverId = Guid.Parse(principal.GetValue("CalvaTra:ServerId")!);

        return new()
        {
            Contents = jwt,
            GalaxyId = id,
            ServerId = serverId,
            MachineId = machineId,
            Version = version,
            IsBackup = isBackup,
            BackupForName = principal.GetValue("CalvaTra:BackupFor:Name"),
            BackupForMachineId = backupFor,
            BackupServerIds = principal.GetValues("CalvaTra:BackupServers")
                .Select(Guid.Parse)
                .ToList(),
            Owner = owner,
            Packages = packages,
            Companies = companies,
            Added = added,
            Expiration = expiration
        };
    }

    /// <summary>
    /// True only when backupKey is a backup and the newest stored key for the machine it backs up
    /// lists backupKey's ServerId among its BackupServers. That source key is parsed with full
    /// validation, and any failure counts as not aware.
    /// </summary>
    public async Task<bool> IsSourceServerAwareOfBackup(LicenseKey backupKey)
    {
        if (!backupKey.IsBackup)
        {
            return false;
        }

        if (backupKey.BackupForMachineId is null)
        {
            return false;
        }

        var matchingKey = await this.appDbFactory
            .CreateDbContext()
            .Keys.OrderByDescending(k => k.Added)
            .FirstOrDefaultAsync(k => k.MachineId == backupKey.BackupForMachineId);

        if (matchingKey is null)
        {
            return false;
        }

        LicenseKey? sourceKey;

        try
        {
            sourceKey = ParsePrincipal(ParseJwt(matchingKey.Key), matchingKey.Key);
        }
        catch (Exception)
        {
            return false;
        }

        var isAwareOfBackup = sourceKey?.BackupServerIds.Contains(backupKey.ServerId);

        return isAwareOfBackup is true;
    }

    /// <summary>
    /// Several keys for one machine count once.
    /// </summary>
    public Task<int> GetQtyKeys() =>
        this.appDbFactory
            .CreateDbContext()
            .Keys.Select(k => k.MachineId)
            .Distinct()
            .CountAsync();

    /// <summary>
    /// Used by every read path. The default validate of true applies only to GetCurrentKey, since
    /// the other readers pass false.
    /// </summary>
    private LicenseKey ParseKey(ApplicationModels.LicenseKey entity, bool validate = true)
        => ParsePrincipal(ParseJwt(entity.Key, validate: validate), entity.Key)!;

    private ClaimsPrincipal ParseJwt(
        string key,
        LicensingConfig? licensingConfig = null,
        bool validate = true
    )
    {
        // Without an explicit config, the public key, audience and issuer come from
        // PublicKeyService on each call.
        licensingConfig ??= this.publicKeyService.GetLicensingDetails();

        var ecdsa = ECDsa.Create();
        ecdsa.ImportFromPem(licensingConfig.PublicKey);

        // Issuer and lifetime are never checked, so expired tokens still parse. Expiry is applied
        // instead by the GetCurrentKey query and by LicenseKey.IsExpired. The validate flag
        // switches only the signing-key and audience checks.
        var validationParameters = new TokenValidationParameters
        {
            IssuerSigningKey = new ECDsaSecurityKey(ecdsa),
            ValidateIssuerSigningKey = validate,
            ValidAudience = licensingConfig.Audience,
            ValidateAudience = validate,
            ValidIssuer = licensingConfig.Issuer,
            ValidateIssuer = false,
            ValidateLifetime = false
        };

        var handler = new JwtSecurityTokenHandler();
        // Throws when the token cannot be read or fails an enabled check. Callers either catch the
        // exception or let it propagate.
        var principal = handler.ValidateToken(key, validationParameters, out var _);

        return principal;
    }
}

internal static class ClaimExtensions
{
    /// <summary>
    /// Value of the first claim with exactly that type, or null when there is none.
    /// </summary>
    internal static string? GetValue(this ClaimsPrincipal claims, string value)
        => claims.Claims.FirstOrDefault(c => c.Type == value)?.Value;

    /// <summary>
    /// Empty when no claim has that type, so the parse loops over it run zero times.
    /// </summary>
    internal static List<string> GetValues(this ClaimsPrincipal claims, string value)
        => claims.Claims
            .Where(c => c.Type == value)
            .Select(c => c.Value)
            .ToList();
}
