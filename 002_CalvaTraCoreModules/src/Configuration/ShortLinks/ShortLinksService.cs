/*
 * Creates and resolves expiring short links stored in the application database. CreateAsync splits
 * the URL into path and query, saves a ShortLink under a random ten-character id, and returns
 * "/s/{id}". GetByIdAsync returns a link only while it has not expired.
 */
using CalvaTra.Core.Configuration.Database;
using CalvaTra.Core.Configuration.Database.ApplicationModels;
using CalvaTra.Core.CompanyDb.Repositories;

using Microsoft.EntityFrameworkCore;

using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Linq;

namespace CalvaTra.Core.Modules.Configuration.ShortLinks;

public class ShortLinksService : Repository<ShortLink, ApplicationDbContext> {
	public const int TokenLength = 10;

	public ShortLinksService(ApplicationDbContext context) : base(context) { }

	public async Task<string> CreateAsync(string relativeUrl, string companyId, TimeSpan? expiration = null) {
		var path = relativeUrl;
		string query = "";
		// For "/a?x=1" the path is "/a" and the query keeps its '?' as "?x=1".
		var queryIndex = relativeUrl.IndexOf('?');
		if (queryIndex != -1) {
			path = relativeUrl[..queryIndex];
			query = relativeUrl[queryIndex..];
		}

		var id = GenerateRandomId();
		// A zero expiration stores null, which never expires, and a null argument uses the 31-day
		// default.
		var shortLink = new ShortLink {
			Id = id,
			Path = path,
			Query = query,
			CompanyId = companyId,
			Expiration = expiration == TimeSpan.Zero ? null : DateTime.UtcNow + (expiration ?? DefaultExpiration),
		};

		await AddAsync(shortLink, true);
		
		return $"/s/{id}";
	}

	public override async Task<ShortLink?> GetByIdAsync(string id, bool attach = true) {
		return await Get(attach)
			.Where(s => s.Id == id && (s.Expiration == null || s.Expiration > DateTime.UtcNow))
			.FirstOrDefaultAsync();
	}

	private static readonly TimeSpan DefaultExpiration = TimeSpan.FromDays(31);

	private static string GenerateRandomId() {
		Span<char> text = stackalloc char[TokenLength];
		for (var i = 0; i < text.Length; i++) {
			var randValue = RandomNumberGenerator.GetInt32(10 + 26 + 26);
			// Maps 0–61 to characters: values below 10 add 48 and give '0'–'9', 10–35 add 55 and
			// give 'A'–'Z', and 36–61 add 61 and give 'a'–'z'. For example, 40 gives 'e'.
			text[i] = (char)((randValue < TokenLength ? 48 : randValue < 36 ? 55 : 61) + randValue);
		}

		return new string(text);
	}
}
