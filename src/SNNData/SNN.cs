/*
 * Implements a fully connected evaluator with 128 inputs, hidden layers of 128 and 64 neurons, and
 * one output. Its weights are drawn at random, perturbed or averaged by the mutation methods, and
 * written or read as a flat stream of doubles. Row i of input_to_l2 and of l2_to_l3 feeds neuron i
 * of the next layer, and the Consts arrays hold per-neuron biases. Save and the BinaryReader
 * constructor walk the arrays in the same order, so any change to one must be mirrored in the
 * other.
 */
using System;
using System.IO;

namespace SNNData
{
  public sealed class SNN : NN
  {
    public Double[][] input_to_l2;
    public Double[] l2Consts;
    public Double[][] l2_to_l3;
    public Double[] l3Consts;
    public Double[] l3_to_output;
    public const Int32 Layer2Size = 128;
    public const Int32 Layer3Size = 64;
    public void InitializeLayers()
    {
    }
    
    public override Double Calc(BoardData.Board input, Boolean white)
    {
      Double output = default(Double);
      Double[] l1Out = NN.GetInputLayerFromBoard(input, white);
      // Starting from a copy of the biases lets the loop add the weighted inputs without changing
      // l2Consts itself.
      Double[] l2Out1 = (Double[])l2Consts.Clone();
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        for (Int32 j = 0; j < inputsC; j++)
                {
          l2Out1[i] += input_to_l2[i][j] * l1Out[j];
        }
      }
      l1Out = (Double[])l2Out1.Clone();
      Double[] l3Out = (Double[])l3Consts.Clone();
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          l3Out[i] += l2_to_l3[i][j] * l1Out[j];
        }
      }
      // The output is a plain weighted sum of the layer-3 values, with no bias term and no
      // squashing.
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        output += l3_to_output[i] * l3Out[i];
      }
      return output;
    }
    
    public override NN Mutate()
    {
      // The bool constructor leaves every array null, so each one is created here. Array.Resize on
      // a null array allocates a new array of the given size.
      SNN result = new SNN(false);
      Array.Resize(ref result.input_to_l2, Layer2Size);
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        result.input_to_l2[i] = new Double[inputsC];
        for (Int32 j = 0; j < inputsC; j++)
                {
          // Random() * 0.2 - 0.1 turns a draw in [0,1) into a shift in [-0.1, 0.1). For example, a
          // weight of 0.5 ends up in [0.4, 0.6).
          result.input_to_l2[i][j] = input_to_l2[i][j] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
        }
      }
      Array.Resize(ref result.l2_to_l3, Layer3Size);
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l2_to_l3[i] = new Double[Layer2Size];
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          result.l2_to_l3[i][j] = l2_to_l3[i][j] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
        }
      }
      result.l3_to_output = new Double[Layer3Size];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l3_to_output[i] = l3_to_output[i] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      result.l2Consts = new Double[Layer2Size];
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        result.l2Consts[i] = l2Consts[i] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      result.l3Consts = new Double[128];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l3Consts[i] = l3Consts[i] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      return result;
    }
    
    public override NN Mutate(NN n2)
    {
      SNN result = new SNN(false);
      // n2 must be an SNN with the same layer sizes, because its arrays are indexed with this
      // network's bounds.
      SNN snn2 = n2 as SNN;
      Array.Resize(ref result.input_to_l2, Layer2Size);
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        result.input_to_l2[i] = new Double[inputsC];
        for (Int32 j = 0; j < inputsC; j++)
                {
          // Each child weight is the mean of the two parents plus the same small noise. For
          // example, parents 0.2 and 0.6 give 0.4, shifted by up to 0.1.
          result.input_to_l2[i][j] = (input_to_l2[i][j] + snn2.input_to_l2[i][j]) / 2.0 + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
        }
      }
      Array.Resize(ref result.l2_to_l3, Layer3Size);
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l2_to_l3[i] = new Double[Layer2Size];
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          result.l2_to_l3[i][j] = (l2_to_l3[i][j] + snn2.l2_to_l3[i][j]) / 2.0 + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
        }
      }
      result.l3_to_output = new Double[Layer3Size];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l3_to_output[i] = (l3_to_output[i] + snn2.l3_to_output[i]) / 2.0 + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      result.l2Consts = new Double[Layer2Size];
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        result.l2Consts[i] = (l2Consts[i] + snn2.l2Consts[i]) / 2.0 + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      result.l3Consts = new Double[128];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        result.l3Consts[i] = (l3Consts[i] + snn2.l3Consts[i]) / 2.0 + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
      }
      return result;
    }
    
    /// <summary>
    /// A fresh network draws every weight and bias from Random() * 2 - 1, which is [-1, 1) for a
    /// draw in [0,1).
    /// </summary>
    public SNN()
    {
      this.InitializeLayers();
      Array.Resize(ref input_to_l2, Layer2Size);
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        input_to_l2[i] = new Double[inputsC];
        for (Int32 j = 0; j < inputsC; j++)
                {
          input_to_l2[i][j] = PABCSystem.PABCSystem.Random() * 2.0 - 1.0;
        }
      }
      Array.Resize(ref l2_to_l3, Layer3Size);
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l2_to_l3[i] = new Double[Layer2Size];
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          l2_to_l3[i][j] = PABCSystem.PABCSystem.Random() * 2.0 - 1.0;
        }
      }
      l3_to_output = new Double[Layer3Size];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l3_to_output[i] = PABCSystem.PABCSystem.Random() * 2.0 - 1.0;
      }
      l2Consts = new Double[Layer2Size];
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        l2Consts[i] = PABCSystem.PABCSystem.Random() * 2.0 - 1.0;
      }
      l3Consts = new Double[128];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l3Consts[i] = PABCSystem.PABCSystem.Random() * 2.0 - 1.0;
      }
    }
    
    /// <summary>
    /// Skips all allocation, so the caller must fill every array before the network is used or
    /// saved.
    /// </summary>
    internal SNN(Boolean b)
    {
      this.InitializeLayers();
    }
    
    /// <summary>
    /// Must read in exactly the order Save writes. The layout is a ushort version 1, then 16384 +
    /// 8192 + 64 + 128 + 64 = 24832 doubles; the version tag is read by NN.Load before this runs.
    /// </summary>
    public SNN(BinaryReader br)
    {
      this.InitializeLayers();
      Array.Resize(ref input_to_l2, Layer2Size);
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        input_to_l2[i] = new Double[inputsC];
        for (Int32 j = 0; j < inputsC; j++)
                {
          // BinaryReader throws EndOfStreamException when the stream ends early, so a truncated
          // file fails the whole load.
          input_to_l2[i][j] = br.ReadDouble();
        }
      }
      Array.Resize(ref l2_to_l3, Layer3Size);
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l2_to_l3[i] = new Double[Layer2Size];
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          l2_to_l3[i][j] = br.ReadDouble();
        }
      }
      l3_to_output = new Double[Layer3Size];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l3_to_output[i] = br.ReadDouble();
      }
      l2Consts = new Double[Layer2Size];
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        l2Consts[i] = br.ReadDouble();
      }
      l3Consts = new Double[128];
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        l3Consts[i] = br.ReadDouble();
      }
    }
    
    public override void Save(BinaryWriter bw)
    {
      // The tag 1 is the value NN.Load switches on to pick this class. Each double takes 8 bytes,
      // so a saved network is 2 + 24832 × 8 = 198658 bytes.
      bw.Write((UInt16)1);
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        for (Int32 j = 0; j < inputsC; j++)
                {
          bw.Write(input_to_l2[i][j]);
        }
      }
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        for (Int32 j = 0; j < Layer2Size; j++)
                {
          bw.Write(l2_to_l3[i][j]);
        }
      }
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        bw.Write(l3_to_output[i]);
      }
      for (Int32 i = 0; i < Layer2Size; i++)
              {
        bw.Write(l2Consts[i]);
      }
      for (Int32 i = 0; i < Layer3Size; i++)
              {
        bw.Write(l3Consts[i]);
      }
    }
  }
}
