/*
 * Keeps or skips a plot block depending on progress in another chapter. When the target chapter
 * and level are both unlocked in the current game mode and that level's plot block index is past
 * blockIndex, play moves straight to elseIndex. Otherwise the jump range is recorded without
 * storing a save index.
 */
using UnityEngine;

namespace PelreVio
{
    public class PlotNode_ChapterJump : PlotNode_Jump
    {
        public int chapterID;
        public int levelID;

        public PlotNode_ChapterJump(int _blockIndex, int _elseIndex, int _endIndex ,int _chapterID,int _levelID)
        {
            blockIndex = _blockIndex;
            elseIndex = _elseIndex;
            endIndex = _endIndex;
            chapterID = _chapterID;
            levelID = _levelID;
        }

        public override void Do()
        {
            if(shouldEscape)
            {
                PELVITIXContainer.instance.curPlotNodeIndex = elseIndex;
                TriggerEndEvent();
            }
            else
            {
                // With elseIndex 10 and endIndex 20 this stores 9 and 21, the nodes just outside
                // the range from elseIndex to endIndex.
                PELVITIXContainer.instance.plotTargetIndexShouldJump = elseIndex - 1;
                PELVITIXContainer.instance.plotTargetIndexJumpTo = endIndex + 1;
                TriggerEndEvent();
            }
        }

        public override bool shouldEscape
        {
            get
            {
                var nextChapter = PELVITIXContainer.instance.chapterList.GetValueWithKey(chapterID);
                // All three conditions must hold, so a locked chapter or locked level keeps the
                // block.
                if(!nextChapter.isThisChapterLocked(PELVITIXContainer.instance.curGameMode)
                    &&!nextChapter.isLevelLocked(levelID,PELVITIXContainer.instance.curGameMode)
                    &&nextChapter.GetPlotBlocksIndex(levelID,PELVITIXContainer.instance.curGameMode) > blockIndex)
                {
                    return true;
                }
                return false;
            }

        }
    }
}
