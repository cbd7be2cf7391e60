#pragma warning disable CS1591

using Core.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Core.Persistence.Migrations
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260811212138_NormalizeIdentityAssuranceForeignKeyNames")]
    public partial class NormalizeIdentityAssuranceForeignKeyNames : Migration
    {
    }
}
