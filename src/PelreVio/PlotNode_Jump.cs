/*
 * Decides whether to run or skip a plot block. When the block is skipped, curPlotNodeIndex is set
 * straight to elseIndex. Otherwise the container gets jump markers on each side of the else
 * section, plus a save index when shouldSave is set.
 */
using UnityEngine;

namespace PelreVio
{
    public class PlotNode_Jump : PlotNode
    {
        public int blockIndex;
        public int elseIndex;
        public int endIndex;
        public bool shouldSave= true;


        /// <summary>
        /// Lets subclasses such as PlotNode_ChapterJump assign the index fields themselves.
        /// </summary>
        protected PlotNode_Jump()
        { }

        public PlotNode_Jump(int _blockIndex, int _elseIndex, int _endIndex ,bool _shouldSave)
        {
            blockIndex = _blockIndex;
            elseIndex = _elseIndex;
            endIndex = _endIndex;
            shouldSave = _shouldSave;
        }

        public override void Do()
        {
            if(!shouldEscape)
            {
                if (shouldSave)
                {
                    PELVITIXContainer.instance.plotNextBlockSaveIndex = elseIndex - 1;
                }
                PELVITIXContainer.instance.plotTargetIndexShouldJump = elseIndex - 1;
                PELVITIXContainer.instance.plotTargetIndexJumpTo = endIndex + 1;
                TriggerEndEvent();
            }
            else
            {
                PELVITIXContainer.instance.curPlotNodeIndex = elseIndex;
                TriggerEndEvent();
            }
            
        }

        public virtual bool shouldEscape
        {
            // The base rule asks the container whether blockIndex should be skipped, and
            // subclasses can replace this rule.
            get { return PELVITIXContainer.instance.ShouldSkipThisPlotBlock(blockIndex); }
        }
    }
}
