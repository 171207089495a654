// Stand-in for the game's GameSparks backend: the name list it serves (GET_NAME_DB) and uses for the
// generated competition opponents.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameSparks
{
    public static partial class GameSparksServer
    {
        private static readonly List<string> MaleGivenNames = new List<string>
        {
            "Adam", "Ben", "Carlos", "David", "Erik", "Felix", "George", "Hugo", "Ivan", "Jack", "Leo", "Marco", "Noah", "Oscar", "Peter",
        };

        private static readonly List<string> FemaleGivenNames = new List<string>
        {
            "Anna", "Bella", "Clara", "Diana", "Emma", "Fiona", "Grace", "Hannah", "Iris", "Julia", "Lena", "Maria", "Nina", "Olivia", "Sofia",
        };

        private static readonly List<string> Surnames = new List<string>
        {
            "Anders", "Baker", "Costa", "Dawson", "Evans", "Fischer", "Garcia", "Hughes", "Ito", "Jensen", "Kowalski", "Lopez", "Moreau", "Novak", "Olsen",
        };

        private static JObject NameDb()
        {
            return new JObject
            {
                ["maleGiven"] = new JArray(MaleGivenNames),
                ["maleSurnames"] = new JArray(Surnames),
                ["femaleGiven"] = new JArray(FemaleGivenNames),
                ["femaleSurnames"] = new JArray(Surnames),
            };
        }
    }
}
