/*
 * Implements a feed-forward network whose nodes stay in ascending id order, with the output node
 * (id 2) last. Calc copies the board inputs into a value array and evaluates each node from the
 * inputs and all earlier nodes, so node i has inputsC + i weights. Mutate builds a new network by
 * merging random new ids into the list, dropping random old nodes, and remapping each kept node's
 * weights to its new position. Save writes tag 2 and then the nodes, which the BinaryReader
 * constructor reads after that tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BoardData;
using SNNData;
using System.IO;
using static System.Math;
using static PABCSystem.PABCSystem;
using static PABCSystem_implementation______.PABCSystem_implementation______;

namespace NEAT_NNData
{
    public sealed class NEAT_NN : NN
    {
        public NEAT_Node[] Nodes;

        public override double Calc(Board input, bool white)
        {
            // Node i's value goes to calc[inputsC + i]; Weight acts as a bias and there is no
            // activation, so the result is linear in the inputs.
            var calc = new double[inputsC + Nodes.Length];
            GetInputLayerFromBoard(input, white).CopyTo(calc, 0);
            for (int i = 0; i < Nodes.Length; ++i)
            {
                int id = i + inputsC;

                calc[id] = Nodes[i].Weight;
                for (int j = 0; j < Nodes[i].Connections.Length; ++j)
                {
                    calc[id] += Nodes[i].Connections[j] * calc[j];
                }
            }

            return calc[calc.Length - 1];
        }
        public override NN Mutate()
        {
            bool compute_node_index = true;

            var new_nn = new NEAT_NN(false);
            int new_size = Nodes.Length;
            { //adding
                var to_add = new List<float>();
                // At least one id is added, each further one with chance 1/2; the ids are below 1,
                // so they sort before the output id 2.
                do to_add.Add((float)Random());
                while (Random(2) == 0);
                new_size += to_add.Count;
                to_add.Sort();
                var ennm = to_add.GetEnumerator();
                bool ennm_good = ennm.MoveNext();
                
                var to_rem = new HashSet<float>();
                // Picks repeat the same way and duplicates merge in the set; id 2 is taken out so
                // the output node survives.
                do to_rem.Add(Nodes[Random(Nodes.Length)].id);
                while (Random(2) == 0);
                to_rem.Remove(2);
                new_size -= to_rem.Count;

                new_nn.Nodes = new NEAT_Node[new_size].Select(x => new NEAT_Node()).ToArray();

                var new_nn_nd_prevs = new int[new_size];
                // i is the new index and i + j the old one. Example: old ids [0.3, 2], to_add
                // [0.5], to_rem {0.3}: new_size 2; at i = 0 the removal makes j 1, 0.5 < 2 inserts
                // a new node and j returns to 0; at i = 1 the node with id 2 is copied.
                for (int i = 0, j = 0; i < new_size; ++i)
                {
                    while (to_rem.Count > 0 && compute_node_index && to_rem.Remove(Nodes[i + j].id)) j++;

                    if (ennm_good && ennm.Current < Nodes[i + j].id)
                    { //generate a new node
                        // Keeps i + j on the same old node for the next step.
                        --j;
                        new_nn.Nodes[i].Weight = Random() * 2 - 1;
                        new_nn.Nodes[i].id = ennm.Current;
                        new_nn.Nodes[i].Connections = new double[inputsC + i];
                        for (int k = new_nn.Nodes[i].Connections.Length - 1; k >= 0; --k)
                        {
                            new_nn.Nodes[i].Connections[k] = Random() * 2 - 1;
                        }
                        ennm_good = ennm.MoveNext();

                        // Marks a new node, so later nodes draw fresh weights from it.
                        new_nn_nd_prevs[i] = int.MinValue;
                    }
                    else
                    { //mutate a node
                        // The bias shifts by up to 0.1 either way; input weights are copied
                        // unchanged.
                        new_nn.Nodes[i].Weight = Nodes[i + j].Weight + Random() * .2 - .1;
                        new_nn.Nodes[i].id = Nodes[i + j].id;
                        new_nn.Nodes[i].Connections = new double[inputsC + i];
                        for (int k = inputsC - 1; k >= 0; --k)
                        {
                            new_nn.Nodes[i].Connections[k] = Nodes[i + j].Connections[k];
                        }
                        for (int k = new_nn.Nodes[i].Connections.Length - 1; k >= inputsC; --k)
                        {
                            // prevs holds each earlier kept node's offset j, so its old weight
                            // index is k + j; weights from removed nodes are dropped.
                            if (new_nn_nd_prevs[k - inputsC] == int.MinValue)
                                new_nn.Nodes[i].Connections[k] = Random() * 2 - 1;
                            else
                                new_nn.Nodes[i].Connections[k] = Nodes[i + j].Connections[k + new_nn_nd_prevs[k - inputsC]] + Random() * .2 - .1;
                        }

                        new_nn_nd_prevs[i] = j;
                    }
                }
            }

            return new_nn;
        }
        public override NN Mutate(NN _n2)
        {
            // The second network is not used; the result is a mutation of this one.
            return Mutate();
        }

        /// <summary>
        /// Starts with only the output node: id 2, bias 0, random input weights in [-1, 1).
        /// </summary>
        public NEAT_NN()
        {
            Nodes = new NEAT_Node[1].Select(x => new NEAT_Node()).ToArray();
            Nodes[0].Connections = new double[inputsC];
            for (int j = inputsC - 1; j >= 0; --j)
            {
                Nodes[0].Connections[j] = Random() * 2 - 1;
            }
            Nodes[0].Weight = 0;
            Nodes[0].id = 2;
        }
        internal NEAT_NN(bool b) { }

        /// <summary>
        /// Reads what Save writes after its tag: node count, then per node a float id, a double
        /// bias and inputsC + i weights.
        /// </summary>
        public NEAT_NN(BinaryReader br)
        {
            Nodes = new NEAT_Node[br.ReadInt32()].Select(x => new NEAT_Node()).ToArray();

            for (int i = 0; i < Nodes.Length; ++i)
            {
                Nodes[i].id = br.ReadSingle();
                Nodes[i].Weight = br.ReadDouble();
                Nodes[i].Connections = new double[inputsC + i];
                for (int j = 0; j < Nodes[i].Connections.Length; ++j)
                {
                    Nodes[i].Connections[j] = br.ReadDouble();
                }
            }
        }
        public override void Save(BinaryWriter bw)
        {
            bw.Write((ushort)2);
            bw.Write(Nodes.Length);
            for (int i = 0; i < Nodes.Length; ++i)
            {
                bw.Write(Nodes[i].id);
                bw.Write(Nodes[i].Weight);
                for (int j = 0; j < Nodes[i].Connections.Length; ++j)
                {
                    bw.Write(Nodes[i].Connections[j]);
                }
            }
        }

        public override string ToString()
        {
            var str = new StringBuilder();
            str.Append("NEAT_NN(" + Nodes.Length.ToString() + ":");
            str.Append("\n");
            str.Append("\t");
            str.Append(Nodes.JoinIntoString("\n\t"));
            str.Append("\n");
            str.Append(")");
            return str.ToString();
        }
    }
}
