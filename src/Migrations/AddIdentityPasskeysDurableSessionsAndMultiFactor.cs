using Core.Persistence;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Core.Persistence.Migrations
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260807210644_AddIdentityPasskeysDurableSessionsAndMultiFactor")]
    public partial class AddIdentityPasskeysDurableSessionsAndMultiFactor : Migration
    {
    }
}
