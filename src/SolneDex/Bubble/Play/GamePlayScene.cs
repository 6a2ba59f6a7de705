// TEMPORARY: replaced by the board issue's GamePlayScene at merge
namespace SolneDex.Bubble.Play { public class GamePlayScene : UnityEngine.MonoBehaviour { public static GamePlayScene Instance { get { return CachedMonoBehavior<GamePlayScene>.Instance; } } } }
