/*
 * Identifies one configuration row by four string parts, plus an optional deserialization type.
 */
using System;

namespace CalvaTra.Core.Modules.Configuration.Configuration
{
    public interface IConfigKey
    {
        string Module { get; }
        string Namespace { get; }
        string Id { get; set; }
        string Key { get; }

        Type Type => null;
    }
}
