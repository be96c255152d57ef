/*
 * Migrates the application database to the current schema and, when the database is new or holds
 * no users, fills it from the version 16 database. The import copies users with their roles and
 * claims, then user tokens, then devices. All copies are added to the caller's context and written
 * by one SaveChanges at the end.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Linq;
using V16ApplicationDbContext = CalvaTra.Core.Configuration.Database.Version16.ApplicationDbContext;

namespace CalvaTra.Core.Modules.Configuration.PreviousVersion.Version16.Services;
public class ApplicationDbMigrationExecutor
{
	internal static void EnsureDatabase(IConfiguration configuration)
	{
		using var dbContext = new ApplicationDbContext(configuration);
		// Existence is checked before Migrate, because Migrate creates a missing database and a
		// later check would always succeed.
		var databaseExisted = dbContext.Database.CanConnect();

		Initialization.EnsureMigrationsLoaded();
		dbContext.Database.Migrate();

		// A database that already has at least one user is never imported into again, so the
		// import effectively runs once.
		if (!databaseExisted || !dbContext.Users.Any())
		{
			ImportV16ApplicationData(dbContext, configuration);
		}
	}

	private static void ImportV16ApplicationData(ApplicationDbContext dbContext, IConfiguration configuration)
	{
		using var v16DbContext = new V16ApplicationDbContext(configuration);
		// If the version 16 database cannot be reached, nothing is imported and no error is
		// raised.
		if (!v16DbContext.Database.CanConnect())
		{
			return;
		}

		// Split query loads roles and claims in separate queries rather than one joined result
		// that repeats each user row.
		foreach (var oldUser in v16DbContext.Users
			.AsNoTracking()
			.Include(u => u.UserRoles)
			.Include(u => u.Claims)
			.AsSplitQuery())
		{
			// Ids are kept so the copied roles, claims and tokens still match their users; Name is
			// set empty rather than copied.
			var user = new User()
			{
				Id = oldUser.Id,
				UserName = oldUser.UserName,
				NormalizedUserName = oldUser.NormalizedUserName,
				Name = string.Empty,
				Email = oldUser.Email,
				ConcurrencyStamp = oldUser.ConcurrencyStamp,
				EmailConfirmed = oldUser.EmailConfirmed,
				LockoutEnabled = oldUser.LockoutEnabled,
				LockoutEnd = oldUser.LockoutEnd,
				NormalizedEmail = oldUser.NormalizedEmail,
				PasswordHash = oldUser.PasswordHash,
				PhoneNumber = oldUser.PhoneNumber,
				PhoneNumberConfirmed = oldUser.PhoneNumberConfirmed,
				SecurityStamp = oldUser.SecurityStamp,
				OwnedByLegacyServer = oldUser.OwnedByLegacyServer,
				AccessFailedCount = oldUser.AccessFailedCount,
				TwoFactorEnabled = oldUser.TwoFactorEnabled,
			};

			user.UserRoles = oldUser.UserRoles.Select(oldRole => new UserRole()
			{
				UserId = oldRole.UserId,
				RoleId = oldRole.RoleId,
			}).ToArray();

			user.Claims = oldUser.Claims.Select(oldClaim => new IdentityUserClaim<string>
			{
				Id = oldClaim.Id,
				UserId = oldClaim.UserId,
				ClaimType = oldClaim.ClaimType,
				ClaimValue = oldClaim.ClaimValue
			}).ToArray();

			dbContext.Add(user);
		}

		foreach (var token in v16DbContext.UserTokens.AsNoTracking())
		{
			dbContext.Add(new IdentityUserToken<string>()
			{
				UserId = token.UserId,
				Name = token.Name,
				Value = token.Value,
				LoginProvider = token.LoginProvider
			});
		}

		foreach (var oldDevice in v16DbContext.Devices.AsNoTracking())
		{
			dbContext.Add(new Device()
			{
				Id = oldDevice.Id,
				Name = oldDevice.Name,
				Added = oldDevice.Added,
				Notes = oldDevice.Notes,
				DeviceTypeString = oldDevice.DeviceTypeString,
				Updated = oldDevice.Updated,
			});
		}

		// Nothing from the import is written before this call.
		dbContext.SaveChanges();
	}
}
