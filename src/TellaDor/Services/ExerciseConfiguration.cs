/*
 * Reads an exercise description from JSON: the vehicle, its infractions and its point settings.
 */
using System;
using System.IO;
using System.Text.Json;
using TellaDor.Services.Infraction;

namespace TellaDor.Services
{
    public class ExerciseConfiguration : IExerciseConfiguration
    {
        public string Vehicle { get; set; }
        public InfractionData[] Infractions { get; set; }
        public ExercisePoints Points { get; set; }

        public static ExerciseConfiguration Load(string exerciseFile)
        {
            // The path is resolved against the base directory. Default System.Text.Json matching
            // is case-sensitive, so the JSON keys must read exactly Vehicle, Infractions and
            // Points, and any missing key leaves its property null.
            return JsonSerializer.Deserialize<ExerciseConfiguration>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, exerciseFile)));
        }
    }
}
