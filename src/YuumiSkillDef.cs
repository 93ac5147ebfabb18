/*
 * Skill definition whose use also depends on an AttachBehaviour on the same object. OnAssigned
 * caches that component for each slot. CanExecute and IsReady both require the base check plus the
 * behaviour's flag: canExecutePrimary for slot 0 and canExecute for any other slot.
 */
using JetBrains.Annotations;
using RoR2;
using RoR2.Skills;

namespace Yuumi
{
    class YuumiSkillDef : SkillDef
    {
        public override BaseSkillInstanceData OnAssigned([NotNull] GenericSkill skillSlot)
        {
            return new InstanceData
            {
                behaviour = skillSlot.GetComponent<AttachBehaviour>(),
            };
        }

        internal static bool IsExecutable([NotNull] GenericSkill skillSlot)
        {
            var behaviour = ((InstanceData)skillSlot.skillInstanceData).behaviour;
            var locator = skillSlot.GetComponent<RoR2.SkillLocator>();

            int slot = locator.GetSkillSlotIndex(skillSlot);


            if (slot == 0)
            {
                return behaviour.canExecutePrimary;
            }
            else
                return behaviour.canExecute;

        }
        public override bool CanExecute([NotNull] GenericSkill skillSlot)
        {
            return IsExecutable(skillSlot) && base.CanExecute(skillSlot);
        }

        public override bool IsReady([NotNull] GenericSkill skillSlot)
        {
            return base.IsReady(skillSlot) && IsExecutable(skillSlot);
        }

        /// <summary>
        /// Per-slot data, so each GenericSkill keeps its own reference instead of looking the
        /// component up on every check.
        /// </summary>
        class InstanceData : BaseSkillInstanceData
        {
            public AttachBehaviour behaviour;
        }
    }
}
