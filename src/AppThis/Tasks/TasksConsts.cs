/*
 * Constants shared by the tasks: the game types, their display names in Czech and English listed
 * in the same order as the enum values, and the result codes of each step function.
 */
namespace AppThis.Tasks
{
    internal class TasksConsts
    {
        public enum EnTaskType
        {
            Najit = 0,
            Posloupnost = 1,
            Math = 2,
            Memory = 3,
        }
        public static string[] DefaultTaskNamesCZ =
        [
            "Najít",
            "Posloupnost",
            "Počty",
            "Paměť"
        ];
        public static string[] DefaultTaskNamesEN =
        [
            "Find",
            "Sequence",
            "Mathematics",
            "Memory"
        ];
        /// <summary>
        /// Next means the game goes on, Fnish that the rounds ran out, Stop that the app left the
        /// running state during a step, and None that nothing was done.
        /// </summary>
        public enum EnStepDone
        {
            None = 0,
            Next = 1,
            Fnish = 2,
            Stop = 3,
            Error = 4,
        }
    }
}
