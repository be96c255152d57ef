/*
 * Device record whose DeviceTypes value is stored through DeviceTypeString in device_type as
 * snake_case text, pascalized and parsed case-insensitively on load; unknown text makes Enum.Parse
 * throw.
 */
using System.ComponentModel.DataAnnotations.Schema;
using CalvaTra.DataModels;
using Humanizer;

namespace CalvaTra.Core.Configuration.Database.Version16.Models;

using Lib.Extensions;

public class Device : BaseNamedModel
{
    public Guid Id { get; set; }
    [Column("device_type")]
    public string DeviceTypeString
    {
        get => DeviceType.ToString().ToSnakeCase();
        set => DeviceType = Enum.Parse<DeviceTypes>(value.Pascalize(), true);
    }

    [NotMapped]
    public DeviceTypes DeviceType { get; set; }
}
