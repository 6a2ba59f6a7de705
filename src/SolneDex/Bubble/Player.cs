// TEMPORARY: replaced by the data issue's Player at merge
namespace SolneDex.Bubble
{
    public class Player : Singleton<Player> { public bool m_isNoneAdsPlayer; public bool IsNoAdMode() { return m_isNoneAdsPlayer; } }
}
