// Stand-in for the outside package Pathfinding.RVO: UIControler names it in a using and calls nothing from it.
namespace Pathfinding.RVO
{
}
