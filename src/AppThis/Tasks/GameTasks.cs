/*
 * Runs the three step functions behind a game: Find, Sequence and Math. Each is called once with
 * newTask true to start a game and then once per reported cube side with that side's identifier.
 * It scores the answer into TasksEval, speaks feedback and the next question, shows the target
 * tile image and sets TasksMain.taskState to TurnReady so the position detector waits for the next
 * turn. The functions share static state: taskAct and typeAct supply tiles and sentences,
 * tileTarget holds the expected answer and roundCountLeft counts down the questions left. A step
 * returns Next while the game goes on, Fnish when the rounds run out, None when the app is not
 * running and Error on any exception.
 */
using AppThis.Global;
using GamesCube;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Utils;
using EvtaDor.AppUtils;
using static AppThis.Tasks.TasksConsts;

namespace AppThis.Tasks
{
    internal class GameTasks
    {
        /// <summary>
        /// Must be set before any step runs, because the steps dereference taskAct and typeAct with
        /// the null-forgiving operator; a null here ends up as Error.
        /// </summary>
        public static ItemTask? taskAct = null;
        public static ItemType? typeAct = null;
        /// <summary>
        /// Questions per game; TasksMain.TaskStart also copies it into TasksEval.CountRaunds.
        /// </summary>
        public static int roundCountTotal = 10;
        public static int roundCountLeft = 0;

        /// <summary>
        /// Asks for the side that shows a target tile. A correct side moves on to a new question. A
        /// wrong side repeats the same target, without using up a round, and the error sentence
        /// names the wrong side's words.
        /// </summary>
        public static async Task<EnStepDone> TypeStepFind(bool newTask, string? identSideAct = null)
        {
            if (AppDataConsts.State != AppDataConsts.EnState.Running) return EnStepDone.None;
            try
            {
                if (newTask)
                {
                    // One more than the total because the question block below pre-decrements
                    // before asking. With a total of 10 it starts at 11, the first question brings
                    // it to 10, and the answer to the tenth question brings it to 0, which returns
                    // Fnish, so exactly 10 questions are asked.
                    roundCountLeft = roundCountTotal + 1;

                }
                if (!newTask)
                {
                    // tileTarget was set by the earlier call that asked the question; the first
                    // call never takes this path.
                    if (identSideAct == tileTarget!.IdentSide)
                    {
                        TasksEval.CountOk++;
                        string sentence = typeAct!.Sentences["ANS-OK"].Next();
                        sentence = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentence, tileTarget);
                        await EvtaDor.Others.TextToSpeech.Speech(sentence);
                        newTask = true;

                    }
                    else
                    {
                        TasksEval.CountErr++;
                        string sentence = typeAct!.Sentences["ANS-ERR"].Next();

                        sentence = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentence, tileTarget, identSideAct);
                        await EvtaDor.Others.TextToSpeech.Speech(sentence);
                        // Only the wrong-answer path re-arms the detector here; the correct path
                        // falls into the question block, which re-arms it after asking.
                        TasksMain.taskState = TasksMain.EnTaskState.TurnReady;
                    }
                }
                if (newTask)
                {

                    if ((--roundCountLeft) == 0)
                    {
                        return EnStepDone.Fnish;
                    }


                    //------------- Vybere nej ----------------

                    do
                    {
                        // Redraws until the target's side differs from the enum name of the side
                        // now facing up, so the answer needs a real turn of the cube.
                        tileTarget = taskAct!.Tiles.Next();
                    } while (tileTarget.IdentSide == TasksMain.posActual.ToString());

                    //------------ Nastaví zobrazení ----------
                    TasksMain.TargetImage!.Source = null;
                    TasksMain.TargetImage.Source = UtilsFilesData.TargetReadImageSource(tileTarget.IdentPic + ".png");

                    // The placeholders in the sentence are filled with the target tile's words by
                    // TasksUtils.ReplaceWordsTaskAB.
                    string sentenceAsk = typeAct!.Sentences["ASK"].Next();
                    sentenceAsk = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentenceAsk, tileTarget);
                    await EvtaDor.Others.TextToSpeech.Speech(sentenceAsk);

                    //---------------- Otočit a čekat polohu --------
                    TasksMain.taskState = TasksMain.EnTaskState.TurnReady;
                }

                return EnStepDone.Next;
            }
            catch
            {
                return EnStepDone.Error;
            }
        }

        /// <summary>
        /// Length of the series to remember. A new game starts it at 1. It grows by one after each
        /// fully correct series, up to GlobalSetup.Data.TaskSequenceMax. After a mistake it drops
        /// by one but not below 2, so 3 becomes 2 while 2 and 1 stay.
        /// </summary>
        private static int sequenceCount = 3;
        private static List<ItemTile> tileSequence = new List<ItemTile>();
        private static int tileSequencePos = 0;

        /// <summary>
        /// Shows a series of tiles one after another, then expects their sides in the same order.
        /// Each correct side earns a CountOk and moves tileSequencePos on. Finishing the series
        /// starts a new one, and any mistake starts a new one at once. Rounds are counted per
        /// series, not per side.
        /// </summary>
        public static async Task<EnStepDone> TypeStepSequence(bool newTask, string? identSideAct = null)
        {
            if (AppDataConsts.State != AppDataConsts.EnState.Running) return EnStepDone.None;
            try
            {
                if (newTask)
                {
                    roundCountLeft = roundCountTotal + 1;
                    sequenceCount = 1;
                }
                if (!newTask)
                {
                    if (tileSequence[tileSequencePos].IdentSide! == identSideAct!)
                    {
                        //------- Je ok ------
                        TasksEval.CountOk++;
                        string sentence = typeAct!.Sentences["ANS-OK"].Next();
                        sentence = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentence, tileSequence[tileSequencePos]);
                        await EvtaDor.Others.TextToSpeech.Speech(sentence);

                        // With a series of 3, positions 0, 1 and 2 are asked; the third correct
                        // side makes the position 3, which equals Count, so a new series follows.
                        if ((++tileSequencePos) >= tileSequence.Count)
                        {
                            if (sequenceCount < GlobalSetup.Data.TaskSequenceMax) sequenceCount++;
                            newTask = true;
                        }
                        else
                        {
                            //------------ Další převrat ----------
                            tileTarget = tileSequence[tileSequencePos];
                            TasksMain.taskState = TasksMain.EnTaskState.TurnReady;
                        }
                    }
                    else
                    {
                        //---------- Je ERR -------
                        TasksEval.CountErr++;
                        string sentence = typeAct!.Sentences["ANS-ERR"].Next();

                        sentence = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentence, tileSequence[tileSequencePos]);
                        await EvtaDor.Others.TextToSpeech.Speech(sentence);
                        await Task.Delay(1000);

                        if (sequenceCount > 2) sequenceCount--;
                        newTask = true;
                    }
                }
                if (newTask)
                {

                    // One round is used up per series, so a game holds roundCountTotal series.
                    if ((--roundCountLeft) == 0)
                    {
                        return EnStepDone.Fnish;
                    }

                    //---------- Nastaví sekvenci -----------
                    await EvtaDor.Others.TextToSpeech.Speech("Nová posloupnost");
                    await Task.Delay(1000);


                    tileSequence.Clear();
                    ItemTile? tileOne = null;
                    for (int i = 0; i < sequenceCount; i++)
                    {
                        // Checked between tiles because each tile takes over a second to present;
                        // leaving here returns Stop with the series only partly built.
                        if (AppDataConsts.State != AppDataConsts.EnState.Running) return EnStepDone.Stop;
                        do
                        {
                            tileOne = taskAct!.Tiles.Next();
                        } while (i == 0 && tileOne.IdentSide == TasksMain.posActual.ToString());

                        tileSequence.Add(tileOne);

                        //------------ Nastaví zobrazení ----------
                        TasksMain.TargetImage!.Source = null;
                        TasksMain.TargetImage.Source = UtilsFilesData.TargetReadImageSource(tileOne.IdentPic + ".png");

                        string sentenceAsk = typeAct!.Sentences["ASK"].Next();
                        sentenceAsk = TasksUtils.ReplaceWordsTaskAB(taskAct!, sentenceAsk, tileOne);
                        await EvtaDor.Others.TextToSpeech.Speech(sentenceAsk);
                        await Task.Delay(1000);
                        // A blank image between tiles shows that a new tile follows; img_ask after
                        // the last one marks the recall phase.
                        TasksMain.TargetImage!.Source = ImageSource.FromFile("img_void.png");
                        await Task.Delay(200);
                    }
                    TasksMain.TargetImage!.Source = ImageSource.FromFile("img_ask.png");


                    tileSequencePos = 0;
                    // tileTarget follows the expected tile for the current position, so it stays
                    // in step with tileSequencePos.
                    tileTarget = tileSequence[tileSequencePos];

                    //---------------- Otočit a čekat polohu --------
                    TasksMain.taskState = TasksMain.EnTaskState.TurnReady;
                }

                return EnStepDone.Next;
            }
            catch
            {
                return EnStepDone.Error;
            }
        }

        /// <summary>
        /// Expected tile for the next answer, shared by all three step functions.
        /// </summary>
        public static ItemTile? tileTarget = null;
        /// <summary>
        /// Reads each tile's Value as an integer. Each question shows one tile as the first number
        /// and asks for a sum or difference whose result is another tile. Correct and wrong answers
        /// both move on to a new question. The tile just answered becomes the first number of the
        /// next question.
        /// </summary>
        public static async Task<EnStepDone> TypeStepMath(bool newTask, string? identSideAct = null)
        {
            if (AppDataConsts.State != AppDataConsts.EnState.Running) return EnStepDone.None;
            try
            {
                if (newTask)
                {
                    roundCountLeft = roundCountTotal + 1;

                    do
                    {
                        // On a new game the first number is drawn away from the side now up, as in
                        // Find.
                        tileTarget = taskAct!.Tiles.Next();
                    } while (tileTarget.IdentSide == TasksMain.posActual.ToString());

                }
                if (!newTask)
                {
                    string? sentence = null;
                    if (tileTarget!.IdentSide == identSideAct)
                    {
                        TasksEval.CountOk++;
                        sentence = typeAct!.Sentences["ANS-OK"].Next();

                    }
                    else
                    {
                        TasksEval.CountErr++;
                        sentence = typeAct!.Sentences["ANS-ERR"].Next();
                    }
                    // At this point tileTarget is still the answer to the question just asked, so
                    // the feedback names that tile.
                    sentence = TasksUtils.ReplaceWordsTaskC(taskAct!, sentence, tileTarget);
                    await EvtaDor.Others.TextToSpeech.Speech(sentence);


                    newTask = true;
                }
                if (newTask)
                {
                    if ((--roundCountLeft) == 0)
                    {
                        return EnStepDone.Fnish;
                    }

                    //------------ Nastaví zobrazení ----------
                    TasksMain.TargetImage!.Source = null;
                    TasksMain.TargetImage.Source = UtilsFilesData.TargetReadImageSource(tileTarget!.IdentPic + ".png");

                    ItemTile tileTargetNew = taskAct!.Tiles.Next();
                    // Worked case: first number 2 and the drawn answer tile 5 give 3, so an
                    // "ASK-PLUS" sentence is used with the tile whose Value is 3, and the expected
                    // side is that of the tile with 5. A non-numeric Value makes int.Parse throw,
                    // and the step returns Error.
                    int numberSecond = int.Parse(tileTargetNew.Value!) - int.Parse(tileTarget!.Value!);

                    String? sentenceAsk = null;

                    // A difference of zero also takes the "ASK-MINUS" branch.
                    if (numberSecond > 0)
                    {
                        sentenceAsk = typeAct!.Sentences["ASK-PLUS"].Next();
                    }
                    else 
                    {
                        sentenceAsk = typeAct!.Sentences["ASK-MINUS"].Next();

                    }
                    if(numberSecond < 0) numberSecond *= -1;
                    
                    // Null when no tile has the absolute difference as its value; the "-SECOND"
                    // placeholders then stay unfilled by that tile.
                    ItemTile? tileSecond = taskAct!.Tiles.Source!.FirstOrDefault(item => int.Parse(item.Value!) == numberSecond);

                    sentenceAsk = TasksUtils.ReplaceWordsTaskC(taskAct!, sentenceAsk, tileTarget, tileSecond);
                    await EvtaDor.Others.TextToSpeech.Speech(sentenceAsk);

                     // From here on the drawn tile is the expected answer checked by the next
                     // call.
                     tileTarget = tileTargetNew;
                    TasksMain.taskState = TasksMain.EnTaskState.TurnReady;

                }

                return EnStepDone.Next;
            }
            catch
            {
                return EnStepDone.Error;
            }
        }

    }
}
