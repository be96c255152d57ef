using System.CodeDom.Compiler;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using CalvaTra.Core.Configuration.Database;

namespace CalvaTra.DataMigrations.CompanyDb
{
    public partial class Add_Customer_FKs : Migration
    {
    }
}
