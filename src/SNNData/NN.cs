/*
 * Base class for board-evaluating networks. It turns a board into 128 inputs, offers a squashing
 * function, and reads a saved network by its type tag.
 */
using System;
using BoardData;
using System.IO;

namespace SNNData
{
  public abstract class NN
  {
    public const Int32 inputsC = 128;
    public abstract Double Calc(Board input, Boolean white);
    
    public abstract NN Mutate();
    
    public abstract NN Mutate(NN n2);
    
    public abstract void Save(BinaryWriter bw);
    
    public void InitializeBase()
    {
    }
    
    protected internal static Double Sigmoid(Double x)
    {
      // Maps any x into (-1, 1), and x = 0 gives 0.
      return 2.0 / (1.0 + PABCSystem.PABCSystem.Exp(-x)) - 1.0;
    }
    
    protected internal static Double[] GetInputLayerFromBoard(Board input, Boolean white)
    {
      Double[] inputs = new Double[inputsC];
      for (Int32 j = 0; j <= 7; j++)
              {
        for (Int32 i = 0; i <= 7; i++)
                {
          // Each square takes two slots. For black the index is mirrored, so square (0,0) goes to
          // slot 0 for white and to slot 126 for black.
          Int32 i2 = white ? (j + i * 8) * 2 : (63 - j - i * 8) * 2;
          // For white, codes 0-5 and empty squares (quotient 0) give 1, and codes 6-11 give -1;
          // for black the signs flip. The second slot gets the remainder, so an empty square gives
          // -1.
          inputs[i2 + 0] = Math.DivRem(input.Squares[j, i], 6, out Int32 t) != (white ? 1 : 0) ? 1 : -1;
          inputs[i2 + 1] = t;
        }
      }
      return inputs;
    }
    
    public static NN Load(UInt16 t, BinaryReader br)
    {
      switch (t)
      {
        case 1:
        return new SNN(br);
        case 2:
        return new NEAT_NNData.NEAT_NN(br);
      }
      throw new NNData.UnsupportedNNVesionException(t);
    }
    
    public NN()
    {
      this.InitializeBase();
    }
  }
}
