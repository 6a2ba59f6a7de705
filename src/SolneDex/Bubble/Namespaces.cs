// Namespaces of the game that its files import and take nothing from.
namespace SolneDex.Bubble.CardGame
{
}

namespace SolneDex.Bubble.Dialog.Event
{
}

namespace SolneDex.Bubble.Play.Boss
{
}

namespace SolneDex.Bubble.Play.Dialog
{
}

namespace SolneDex.Bubble.Play.GamePhysics
{
}

namespace SolneDex.Bubble.Play.GUI
{
}
