// Start of the chess bot trainer: loads the bots saved in <dir>/Bots or creates new ones, runs the
// given number of generations and saves the bots back into <dir>/Bots.
using System;
using System.IO;
using System.Linq;
using BotData;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: Trainer <dir> <generations> [1|2]   (network type: 1 SNN, 2 NEAT_NN)");
            return 1;
        }
        var bots_dir = Path.Combine(args[0], "Bots");
        try
        {
            if (Directory.Exists(bots_dir) && Directory.EnumerateFiles(bots_dir).Any())
                Bot.InitFrom(args[0]);
            else
                Bot.Init(args.Length > 2 ? ushort.Parse(args[2]) : (ushort)1);
        }
        catch (NNData.UnsupportedNNVesionException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        Bot.CoresUsed = Environment.ProcessorCount;

        var generations = int.Parse(args[1]);
        for (int g = 1; g <= generations; g++)
        {
            Bot.NextGen();
            Console.WriteLine($"generation {g}: {Bot.bots.Count} bots, best score {Bot.bots.Max(b => b.last_score)}");
        }

        Directory.CreateDirectory(bots_dir);
        foreach (var f in Directory.GetFiles(bots_dir)) File.Delete(f);
        for (int i = 0; i < Bot.bots.Count; i++) Bot.bots[i].Save(Path.Combine(bots_dir, $"bot{i}.bin"));
        return 0;
    }
}
