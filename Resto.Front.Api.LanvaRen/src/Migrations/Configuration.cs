/*
 * Configures Entity Framework code-first migrations for PluginDbContext, with automatic migrations
 * off and a fixed context key, so schema changes come only from explicit migration classes.
 */
using System.Data.Entity.Migrations;
using Resto.Front.Api.LanvaRen.DAL;

namespace Resto.Front.Api.LanvaRen.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<PluginDbContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            ContextKey = "Resto.Front.Api.LanvaRen.DAL.PluginDbContext";
        }

        protected override void Seed(PluginDbContext context)
        {
            
        }
    }
}
