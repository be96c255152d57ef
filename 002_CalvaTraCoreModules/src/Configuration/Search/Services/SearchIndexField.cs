/*
 * Describes one search index field as shown to callers, with its default and current enabled state
 * and its parent.
 */
using System;

namespace CalvaTra.Core.Modules.Configuration.Search.Services;

public class SearchIndexField {
	public string Id { get; init; } = String.Empty;
	
	public string Name { get; init; } = String.Empty;

	public bool DefaultEnabled { get; init; }
	
	public bool Enabled { get; init; }

	public string? ParentId { get; init; }
	
	public string? Description { get; init; }
}
