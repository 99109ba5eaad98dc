/*
 * Holds an integer weight and a visited flag for one cell. The parameterless constructor leaves
 * the cell unvisited with weight -1, and SetValues marks it visited unless told otherwise.
 */
namespace Brarorix.Concept.Round.Path
{
    public class WeightCell 
    {
        public int Weight;

        public bool Visited;

        public WeightCell(int weight, bool visited)
        {
            Weight = weight;
            Visited = visited;
        }

        public WeightCell()
        {
            Weight = -1;
            Visited = false;
        }

        public void SetValues(int weight, bool visited = true)
        {
            Weight = weight;
            Visited = visited;
        }
    }
}
