// Stand-in for the game servers: combat core and infrastructure: the idle fight's kill speed that
// GameStatistics reports (/stage/speed), kept and handed back as the player's u[13] (PlayerServerData.PlayerVelocityPerHour).
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Player
    {
        public int StageSpeed;   // enemies killed per hour in the idle fight, as the client last measured it
    }

    public partial class GameServers
    {
        partial void AddCombatRoutes()
        {
            _routes["/stage/speed"] = r => WithPlayer(r, p =>
            {
                int speed;
                if (!int.TryParse(r.Query["v"], out speed) || speed < 0) return Err(800);
                p.StageSpeed = speed;
                return Ok(new JsonArray());
            });
        }
    }
}
