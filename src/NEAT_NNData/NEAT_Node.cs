/*
 * Holds one node's id, weight and connection array as a value type, with a readable ToString and
 * field-wise equality operators.
 */
using System;

namespace NEAT_NNData
{
  public struct NEAT_Node
  {
    public Single id;
    public Double Weight;
    public Double[] Connections;
    public void Reset()
    {
    }
    
    public void Release()
    {
    }
    
    public override String ToString()
    {
      // Connections must not be null here, because reading its Length would throw.
      return String.Format("NEAT_Node(id = {0}, c = {1}, cns.Length = {2})", id, Weight, Connections.Length);
    }
    
    public static Boolean operator == (NEAT_Node a, NEAT_Node b)
    {
      if (!(a.id == b.id)) return false;
      if (!(a.Weight == b.Weight)) return false;
      // Arrays are compared by reference, so two nodes whose Connections arrays are separate but
      // equal count as unequal.
      if (!(a.Connections == b.Connections)) return false;
      return true;
    }
    
    public static Boolean operator != (NEAT_Node a, NEAT_Node b)
    {
      if (!(a.id == b.id)) return true;
      if (!(a.Weight == b.Weight)) return true;
      if (!(a.Connections == b.Connections)) return true;
      return false;
    }
  }
}
