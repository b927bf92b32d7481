/*
 * Replaces the missing part of BulletMLLib (the C# BulletML library): the task base that the six
 * task files in src/BulletMLLib build on, and the tasks for action and fire. A task tree is built
 * from a pattern's nodes; wait and times count frames. Written from the callers in src/.
 */
using System.Collections.Generic;

namespace BulletMLLib {
    public class BulletMLTask {
        public BulletMLTask(BulletMLNode node, BulletMLTask owner)
        {
            Node = node;
            Owner = owner;
            ChildTasks = new List<BulletMLTask>();
        }

        public BulletMLNode Node { get; private set; }
        public BulletMLTask Owner { get; private set; }
        public List<BulletMLTask> ChildTasks { get; private set; }
        public bool TaskFinished { get; protected set; }
        public Bullet Bullet { get; private set; }

        // Builds the task for a node of an action (null for nodes that are no step), with its own tasks.
        public static BulletMLTask Create(BulletMLNode node, BulletMLTask owner)
        {
            BulletMLTask task;
            switch (node.Name) {
                case "action": task = new ActionTask(node, owner); break;
                case "fire": task = new FireTask(node, owner); break;
                case "repeat": task = new RepeatTask((RepeatNode)node, owner); break;
                case "wait": task = new WaitTask((WaitNode)node, owner); break;
                case "vanish": task = new VanishTask((VanishNode)node, owner); break;
                case "trigger": task = new TriggerTask((TriggerNode)node, owner); break;
                default: return null;
            }
            task.ParseTasks();
            return task;
        }

        public virtual void ParseTasks()
        {
            foreach (BulletMLNode child in Node.Children) {
                BulletMLTask task = Create(child, this);
                if (task != null) {
                    ChildTasks.Add(task);
                }
            }
        }

        public virtual void InitTask(Bullet bullet)
        {
            HardReset(bullet);
        }

        // Sets the task and its own tasks back to their start, for a new run or the next repeat.
        public virtual void HardReset(Bullet bullet)
        {
            Bullet = bullet;
            TaskFinished = false;
            SetupTask(bullet);
            ResetChildren(bullet);
        }

        protected void ResetChildren(Bullet bullet)
        {
            foreach (BulletMLTask task in ChildTasks) {
                task.HardReset(bullet);
            }
        }

        protected virtual void SetupTask(Bullet bullet)
        {
        }

        // Runs the own tasks in order until one stops for this frame.
        public virtual ERunStatus Run(Bullet bullet)
        {
            foreach (BulletMLTask task in ChildTasks) {
                if (!task.TaskFinished && task.Run(bullet) == ERunStatus.Stop) {
                    return ERunStatus.Stop;
                }
            }
            TaskFinished = true;
            return ERunStatus.End;
        }
    }

    // An <action>; inside a <repeat>, run <times> times.
    public class ActionTask : BulletMLTask {
        private int times, done;

        public ActionTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        protected override void SetupTask(Bullet bullet)
        {
            done = 0;
            times = Owner is RepeatTask ? (int)Owner.Node.GetChild("times").GetValue(Owner) : 1;
        }

        public override ERunStatus Run(Bullet bullet)
        {
            while (done < times) {
                if (base.Run(bullet) == ERunStatus.Stop) {
                    return ERunStatus.Stop;
                }
                if (++done < times) {
                    TaskFinished = false;
                    ResetChildren(bullet);
                }
            }
            TaskFinished = true;
            return ERunStatus.End;
        }
    }

    // A <fire>: a new bullet from its <bullet>, with the fire's direction (aim when none) and speed
    // (1 when none).
    public class FireTask : BulletMLTask {
        private BulletMLNode bulletNode;
        private SetDirectionTask directionTask;
        private SetSpeedTask speedTask;

        public FireTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override void ParseTasks()
        {
            bulletNode = Node.GetChild("bullet");
            BulletMLNode direction = Node.GetChild("direction");
            BulletMLNode speed = Node.GetChild("speed");
            if (direction != null) {
                ChildTasks.Add(directionTask = new SetDirectionTask((DirectionNode)direction, this));
            }
            if (speed != null) {
                ChildTasks.Add(speedTask = new SetSpeedTask((SpeedNode)speed, this));
            }
        }

        public override ERunStatus Run(Bullet bullet)
        {
            Bullet fired = bullet.MyBulletManager.CreateBullet(bullet);
            fired.X = bullet.X;
            fired.Y = bullet.Y;
            fired.Direction = directionTask == null ? bullet.AimDirection()
                : ((DirectionNode)directionTask.Node).GetDirection(directionTask, bullet);
            fired.Speed = speedTask == null ? 1.0f : speedTask.Node.GetValue(speedTask);
            bullet.LastFireDirection = fired.Direction;
            fired.InitNode(bulletNode);
            TaskFinished = true;
            return ERunStatus.End;
        }
    }
}
