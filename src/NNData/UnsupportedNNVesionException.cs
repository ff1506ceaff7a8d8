/*
 * Signals that NN.Load met a network type tag it has no reader for, and the message carries that
 * tag.
 */
using System;

namespace NNData
{
  public class UnsupportedNNVesionException : Exception
  {
    public void InitializeError()
    {
    }
    
    internal UnsupportedNNVesionException(UInt16 t) : 
        base(String.Format("This version of program can't load NN type #{0}", t))
    {
      this.InitializeError();
    }
    
    protected internal UnsupportedNNVesionException()
    {
      this.InitializeError();
    }
  }
}
