/*
 * Loads a task definition and starts and advances games by calling the GameTasks step for the
 * chosen taskType. It also turns accelerometer samples into a held cube side. OnDataToTask runs
 * per sample: it maps the dominant gravity axis to a side, updates the header and debug label on
 * the main thread, and while a game is active it runs the ProcessPosition state machine. That
 * machine moves from TurnReady or TurnWait to TurnRun, then to TurnDone once one side is held for
 * more than 3 seconds. It then sets None and raises OnPositionReady with the side's enum name,
 * which a handler can pass to TaskStep. The step functions re-arm the machine by setting
 * TurnReady.
 */
using AppThis.Global;
using GamesCube;
using System.Collections.Immutable;
using Utils;
using EvtaDor.AppUtils;
using EvtaDor.Attributes;
using EvtaDor.Others;

namespace AppThis.Tasks
{
    internal class TasksMain
    {
        /// <summary>
        /// Acceleration magnitude, in units of g, above which one axis counts as pointing up or
        /// down.
        /// </summary>
        private const double prahOtoceni = 0.7;
        public static ItemTask? task = null;
        public static PageGame? PageGamePtr { get; set; } = null;
        public static TasksConsts.EnTaskType taskType = TasksConsts.EnTaskType.Najit;

        /// <summary>
        /// Lines that are empty or start with "!" are skipped. "#WORDS-CONST" gives the
        /// semicolon-separated word keys, and "#TILE" gives "picture;value;word,word,...".
        /// "#TASK-TYPE" opens a new type, and later "#TASK-SPEECH" and "#TASK-STN kind;sentence"
        /// lines attach to the most recent type. Any exception, such as a tile before the word
        /// keys, too few words, a missing field or a repeated type name, leaves task null.
        /// </summary>
        public static void LoadTask(string dirTasksBase, UtilsTaskIntroData intro)
        {
            task = null;
            try
            {
                if (!UtilsFilesData.TargetOpen(dirTasksBase, intro.FileName!)) return;
                string[]? lines = UtilsFilesData.TargetReadTxtLines("TaskMain.txt");
                if (lines == null || lines.Length == 0)
                {
                    UtilsFilesData.TargetClose();
                    return;
                }

                ItemTask itemTask = new();
                ItemType? itemType = null;
                foreach (string line in lines)
                {
                    if (string.IsNullOrEmpty(line) || line[..1] == "!") continue;
                    if (line.StartsWith("#WORDS-CONST"))
                    {
                        itemTask.WordsConst = UtilsFiles01.GetOnlyValue(line).Split(';');

                    }
                    if (line.StartsWith("#TILE"))
                    {
                        string[] split1 = UtilsFiles01.GetOnlyValue(line).Split(';');
                        ItemTile tile = new();
                        tile.IdentPic = split1[0];
                        // The side name is the picture identifier up to its first space, for
                        // example "TOP cat" gives "TOP". It has to equal an EnCubePos name for the
                        // step functions to match it.
                        tile.IdentSide = TasksUtils.GetTileIdentBase(split1[0]);
                        tile.Value = split1[1];
                        string[] split3 = split1[2].Split(",");
                        for (int i = 0; i < itemTask.WordsConst!.Length; i++)
                        {
                            tile.Words[itemTask.WordsConst[i]] = split3[i];
                        }
                        itemTask.Tiles.AddToSourceList(tile);
                    }
                    if (line.StartsWith("#TASK-TYPE"))
                    {
                        itemType = new();
                        itemType.Name = UtilsFiles01.GetOnlyValue(line);
                        itemTask.Tasks.Add(itemType.Name, itemType);
                    }
                    if(itemType != null) 
                    { 
                        if (line.StartsWith("#TASK-SPEECH"))
                        {
                            itemType.Desc = UtilsFiles01.GetOnlyValue(line);
                        }
                        if (line.StartsWith("#TASK-STN"))
                        {
                            string[] split1 = UtilsFiles01.GetOnlyValue(line).Split(';');
                            if (!itemType.Sentences.ContainsKey(split1[0])) 
                            {
                                itemType.Sentences[split1[0]] = new(true);
                            }
                            itemType.Sentences[split1[0]].AddToSourceList(split1[1]);
                        }
                    }
                }
                UtilsFilesData.TargetClose();
                // task is assigned only after a complete parse, so readers never see a half-filled
                // task.
                task = itemTask;
            }
            catch
            {
                UtilsFilesData.TargetClose();
                return;
            }
        }

        /// <summary>
        /// Seeds the position tracking with the side now up so it is not taken as a change, then
        /// resets the counters. It reopens the task data, which LoadTask closed, before the first
        /// step reads tile images. The Memory type has no branch and returns None.
        /// </summary>
        public static async Task<TasksConsts.EnStepDone> TaskStart()
        {
            posDetected = posActualLast = posActual;
            posChenged = false;
            TasksEval.Clear();
            TasksEval.CountRaunds = GameTasks.roundCountTotal;
            TasksConsts.EnStepDone enStepDone = TasksConsts.EnStepDone.None;
            if (!UtilsFilesData.TargetOpen(Path.Combine(GlobalStatic.dirAppDataBase, GlobalConsts.subDirTasks), UtilsTaskIntro.IntroData.FileName!))
            {
                return TasksConsts.EnStepDone.Error;
            }
            if (taskType == TasksConsts.EnTaskType.Najit)
            {
                enStepDone = await GameTasks.TypeStepFind(true);

            }
            else if (taskType == TasksConsts.EnTaskType.Posloupnost)
            {
                enStepDone = await GameTasks.TypeStepSequence(true);

            }
            else if (taskType == TasksConsts.EnTaskType.Math)
            {
                enStepDone = await GameTasks.TypeStepMath(true);

            }
            return enStepDone;
        }

        /// <summary>
        /// An empty side is ignored and does not count as a hit.
        /// </summary>
        public static async Task<TasksConsts.EnStepDone> TaskStep(string? identSideAct)
        {
            if (string.IsNullOrEmpty(identSideAct)) return TasksConsts.EnStepDone.None;
            TasksEval.CountHit++;
            TasksConsts.EnStepDone enStepDone = TasksConsts.EnStepDone.None;
            if (taskType == TasksConsts.EnTaskType.Najit)
            {
                enStepDone = await GameTasks.TypeStepFind(false, identSideAct);

            }
            else if (taskType == TasksConsts.EnTaskType.Posloupnost)
            {
                enStepDone = await GameTasks.TypeStepSequence(false, identSideAct);

            }
            else if (taskType == TasksConsts.EnTaskType.Math)
            {
                enStepDone = await GameTasks.TypeStepMath(false, identSideAct);

            }
            return enStepDone;
        }


        /// <summary>
        /// Opposite faces sum to 7 (1 and 6, 2 and 5, 3 and 4). The step functions compare tile
        /// side names with these enum names.
        /// </summary>
        public enum EnCubePos
        {
            [Description(Name = "Nic")]
            None = 0,
            [Description(Name = "Horní")]
            TOP = 1,
            [Description(Name = "Spodní")]
            BOTTOM = 6,
            [Description(Name = "Levá")]
            LEFT = 3,
            [Description(Name = "Pravá")]
            RIGHT = 4,
            [Description(Name = "Přední")]
            FRONT = 2,
            [Description(Name = "Zadní")]
            BACK = 5,

        }
        /// <summary>
        /// Set when the sampled side differs from posActualLast and cleared at the end of
        /// ProcessPosition. While no game is active, ProcessPosition is not reached and the flag
        /// stays set.
        /// </summary>
        private static bool posChenged = false;
        public static EnCubePos posActual = EnCubePos.None;
        private static EnCubePos posActualLast = EnCubePos.None;
        public static EnCubePos posDetected = EnCubePos.None;
        /// <summary>
        /// Start of the current hold, and the seconds it has lasted; drzeni is also shown in the
        /// header.
        /// </summary>
        private static DateTime timeUstaleniStart = DateTime.Now;
        private static double drzeni = 0;
        public enum EnTaskState
        {
            None = 0,
            TurnReady = 1,
            TurnWait = 2,
            TurnRun = 3,
            TurnDone = 4
        }
        public static EnTaskState taskState = EnTaskState.None;

        public delegate Task DelPositionReady(string position);
        public static DelPositionReady? OnPositionReady = null;

        /// <summary>
        /// Called for each accelerometer sample.
        /// </summary>
        public static void OnDataToTask()
        {

            //------- převod do listu ------------------
            posActual = EnCubePos.None;
            // Worked case: X 0.1, Y -0.9, Z 0.3 passes the 0.7 check through Y, and Y < -0.7 gives
            // FRONT. With 0.6, 0.6, 0.5 no axis passes, so the cube counts as between sides
            // (None). The X axis is tested first.
            if (Math.Max(Math.Abs(GlobalCommun.accelX), Math.Max(Math.Abs(GlobalCommun.accelY), Math.Abs(GlobalCommun.accelZ))) > prahOtoceni)
            {
                if (GlobalCommun.accelX > prahOtoceni) posActual = EnCubePos.RIGHT;
                else if (GlobalCommun.accelX < -prahOtoceni) posActual = EnCubePos.LEFT;
                else if (GlobalCommun.accelY > prahOtoceni) posActual = EnCubePos.BACK;
                else if (GlobalCommun.accelY < -prahOtoceni) posActual = EnCubePos.FRONT;
                else if (GlobalCommun.accelZ > prahOtoceni) posActual = EnCubePos.TOP;
                else if (GlobalCommun.accelZ < -prahOtoceni) posActual = EnCubePos.BOTTOM;
            }




            if (posActual != posActualLast) posChenged = true;

            //---------------- Prezentuje -----

            if (AppDataConsts.State != AppDataConsts.EnState.Running) return;
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Shows the hold time with one decimal, in invariant culture.
                PageGamePtr!.UpdateGUIHeaderBar(" (" + drzeni.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "s)");

                if (GlobalSetup.Data.DebugShowVals)
                {
                    DebugShowVals!.Text = "Accel: X= " + GlobalCommun.accelX.ToString("F2") + " / Y= " + GlobalCommun.accelY.ToString("F2") + " / Z = " + GlobalCommun.accelZ.ToString("F2");
                }
            });


            //---------------- Kontola zadého úkolu ------------

            if (GameTasks.taskAct == null) return;
            if (taskState == EnTaskState.None) return;
            ProcessPosition();


        }

        /// <summary>
        /// Turns the sampled side into a held side through taskState; called once per sample while
        /// a game is active.
        /// </summary>
        private static void ProcessPosition()
        {


            switch (taskState)
            {
                case EnTaskState.TurnWait:
                    {
                        timeUstaleniStart = DateTime.Now;
                        if (posActual == EnCubePos.None || posChenged == true)
                        {
                            taskState = EnTaskState.TurnRun;
                        }
                    }
                    break;
                // Both waiting states stay put while the cube rests on the same side. They move to
                // TurnRun when it is between sides or has changed side, so the side held when the
                // question was asked is not taken as the answer without a turn.
                case EnTaskState.TurnReady:
                    drzeni = 0;
                    {
                        timeUstaleniStart = DateTime.Now;
                        if (posActual == EnCubePos.None || posChenged == true)
                        {
                            taskState = EnTaskState.TurnRun;
                        }
                    }
                    break;
                case EnTaskState.TurnRun:
                    {
                        // None or a new side restarts the hold timer and records the side. For
                        // example, BACK first seen at 0 s and still held at 3.1 s gives 3.1 > 3
                        // and TurnDone. The hold time is capped at 3 for the display.
                        if(posActual == EnCubePos.None || posActual != posActualLast) {
                            posActualLast = posActual;
                            timeUstaleniStart = DateTime.Now;
                        }
                        else
                        {
                            drzeni = (DateTime.Now - timeUstaleniStart).TotalSeconds;
                            if(drzeni > 3)
                            {
                                drzeni = 3;
                                taskState = EnTaskState.TurnDone;
                            }
                        }
                    }
                    break;
                // Reached on the sample after the hold completes.
                case EnTaskState.TurnDone:
                    {
                        taskState = EnTaskState.None;
                        // The report is handed to the main thread so the handler can update the
                        // UI.
                        // The side that was held is reported, even if the cube has moved since.
                        posDetected = posActualLast;
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (OnPositionReady != null) OnPositionReady(posDetected.ToString());
                        });
                    }
                    break;
            }
            posChenged = false;
        }
        /// <summary>
        /// Set by the page and used by the step functions to show tile and prompt images.
        /// </summary>
        public static Image? TargetImage { get; set; } = null;
        public static Label? DebugShowVals { get; set; } = null;
    }
}
