/*
 * Holds static counters for the running game and formats them into three summary lines.
 */
namespace AppThis.Tasks
{
    internal class TasksEval
    {
        public static int CountRaunds { get; set; }
        /// <summary>
        /// Counts every reported side, right or wrong, so it can exceed CountOk plus CountErr only
        /// through sides that a step did not score.
        /// </summary>
        public static int CountHit { get; set; }
        public static int CountOk { get; set; }
        public static int CountErr { get; set; }

        public static void Clear()
        {
            CountHit = 0;
            CountOk = 0;
            CountErr = 0;
            CountRaunds = 0;
        }

        public static string[] GetEval()
        {
            string[] result = new string[3];

            result[0] = "Kol: " + CountRaunds.ToString() + " / Pokusů: " + CountHit.ToString();
            result[1] = "Správně: " + CountOk.ToString() + " / Špatně: " + CountErr.ToString();

            try
            {
                // Integer percentage, for example 7 correct and 3 wrong give 700 / 10 = 70%. With
                // no answers the divisor is zero and the DivideByZeroException yields "-%".
                result[2] = (CountOk * 100 / (CountOk + CountErr)).ToString() + "%";
            }
            catch
            {
                result[2] = "-%";
            }

            return result;
        }
    }
}
