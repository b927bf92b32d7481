/*
 * Replaces the missing part of BulletMLLib (the C# BulletML library): the task base that the six
 * task files in src/BulletMLLib build on, and the tasks for action, fire, changeSpeed,
 * changeDirection and accel. A task tree is built from a pattern's nodes, references
 * (actionRef/fireRef/bulletRef) resolved with their params; wait, term and times count frames.
 * Written from the callers in src/.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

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
        // $1..$n here and below; a task made from a reference takes them from that reference's <param>s.
        public float[] Params { get; set; }
        public BulletMLNode RefNode { get; set; }

        // Builds the task for a node of an action (null for nodes that are no step), with its own tasks.
        public static BulletMLTask Create(BulletMLNode node, BulletMLTask owner)
        {
            BulletMLTask task;
            switch (node.Name) {
                case "action": task = new ActionTask(node, owner); break;
                case "actionRef": task = new ActionTask(node.Root.FindLabelled("action", node.Label), owner); break;
                case "fire": task = new FireTask(node, owner); break;
                case "fireRef": task = new FireTask(node.Root.FindLabelled("fire", node.Label), owner); break;
                case "repeat": task = new RepeatTask((RepeatNode)node, owner); break;
                case "wait": task = new WaitTask((WaitNode)node, owner); break;
                case "vanish": task = new VanishTask((VanishNode)node, owner); break;
                case "trigger": task = new TriggerTask((TriggerNode)node, owner); break;
                case "changeSpeed": task = new ChangeSpeedTask(node, owner); break;
                case "changeDirection": task = new ChangeDirectionTask(node, owner); break;
                case "accel": task = new AccelTask(node, owner); break;
                default: return null;
            }
            if (node.Name.EndsWith("Ref")) {
                task.RefNode = node;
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
            if (RefNode != null) {
                Params = RefNode.ParamValues(Owner);
            }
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

        public float GetParam(int number)
        {
            return Params != null ? Params[number - 1] : Owner.GetParam(number);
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

    // A <fire>: a new bullet from the <bullet> or <bulletRef>, with the fire's or else the bullet's
    // direction (aim when none) and speed (1 when none).
    public class FireTask : BulletMLTask {
        private BulletMLTask bulletTask;
        private SetDirectionTask directionTask;
        private SetSpeedTask speedTask;

        public FireTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override void ParseTasks()
        {
            BulletMLNode bulletNode = Node.GetChild("bullet");
            BulletMLNode bulletRef = Node.GetChild("bulletRef");
            if (bulletNode == null) {
                bulletNode = Node.Root.FindLabelled("bullet", bulletRef.Label);
            }
            bulletTask = new BulletMLTask(bulletNode, this);
            bulletTask.RefNode = bulletRef;
            ChildTasks.Add(bulletTask);
            BulletMLNode direction = Node.GetChild("direction");
            BulletMLNode speed = Node.GetChild("speed");
            if (direction != null) {
                ChildTasks.Add(directionTask = new SetDirectionTask((DirectionNode)direction, this));
            } else if ((direction = bulletNode.GetChild("direction")) != null) {
                bulletTask.ChildTasks.Add(directionTask = new SetDirectionTask((DirectionNode)direction, bulletTask));
            }
            if (speed != null) {
                ChildTasks.Add(speedTask = new SetSpeedTask((SpeedNode)speed, this));
            } else if ((speed = bulletNode.GetChild("speed")) != null) {
                bulletTask.ChildTasks.Add(speedTask = new SetSpeedTask((SpeedNode)speed, bulletTask));
            }
        }

        public override ERunStatus Run(Bullet bullet)
        {
            Bullet fired = bullet.MyBulletManager.CreateBullet(bullet);
            fired.X = bullet.X;
            fired.Y = bullet.Y;
            fired.Direction = directionTask == null ? bullet.AimDirection()
                : ((DirectionNode)directionTask.Node).GetDirection(directionTask, bullet);
            fired.Speed = speedTask == null ? 1.0f : SpeedOf(bullet);
            bullet.LastFireDirection = fired.Direction;
            bullet.LastFireSpeed = fired.Speed;
            fired.InitNode(bulletTask.Node, bulletTask.Params ?? GetParams());
            TaskFinished = true;
            return ERunStatus.End;
        }

        private float SpeedOf(Bullet bullet)
        {
            float value = speedTask.Node.GetValue(speedTask);
            switch (speedTask.Node.Type) {
                case "relative": return bullet.Speed + value;
                case "sequence": return bullet.LastFireSpeed + value;
                default: return value;
            }
        }

        // An inline <bullet> sees the params of where the fire stands.
        private float[] GetParams()
        {
            BulletMLTask task = this;
            while (task.Params == null && task.Owner != null) {
                task = task.Owner;
            }
            return task.Params;
        }
    }

    // A <changeSpeed>: reach <speed> over <term> frames; "sequence" adds the value every frame.
    public class ChangeSpeedTask : BulletMLTask {
        public ChangeSpeedTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override ERunStatus Run(Bullet bullet)
        {
            BulletMLNode speed = Node.GetChild("speed");
            bullet.SpeedRamp = Ramp(speed, bullet.Speed, speed.GetValue(this), Term(this));
            TaskFinished = true;
            return ERunStatus.End;
        }

        internal static int Term(BulletMLTask task)
        {
            return Math.Max(1, (int)task.Node.GetChild("term").GetValue(task));
        }

        internal static Bullet.Ramp Ramp(BulletMLNode node, float current, float value, int term)
        {
            switch (node.Type) {
                case "sequence": return new Bullet.Ramp(value, term);
                case "relative": return new Bullet.Ramp(value / term, term);
                default: return new Bullet.Ramp((value - current) / term, term);
            }
        }
    }

    // A <changeDirection>: turn the short way to <direction> over <term> frames; "sequence" turns by
    // the value every frame.
    public class ChangeDirectionTask : BulletMLTask {
        public ChangeDirectionTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override ERunStatus Run(Bullet bullet)
        {
            DirectionNode direction = (DirectionNode)Node.GetChild("direction");
            int term = ChangeSpeedTask.Term(this);
            if (direction.Type == "sequence") {
                bullet.DirectionRamp = new Bullet.Ramp(direction.GetValue(this) * Mathf.Deg2Rad, term);
            } else {
                float turn = direction.GetDirection(this, bullet) - bullet.Direction;
                turn -= 2 * Mathf.PI * Mathf.Floor((turn + Mathf.PI) / (2 * Mathf.PI));
                bullet.DirectionRamp = new Bullet.Ramp(turn / term, term);
            }
            TaskFinished = true;
            return ERunStatus.End;
        }
    }

    // An <accel>: bring the <horizontal> and <vertical> velocity to their values over <term> frames.
    public class AccelTask : BulletMLTask {
        public AccelTask(BulletMLNode node, BulletMLTask owner) : base(node, owner)
        {
        }

        public override ERunStatus Run(Bullet bullet)
        {
            int term = ChangeSpeedTask.Term(this);
            BulletMLNode horizontal = Node.GetChild("horizontal");
            BulletMLNode vertical = Node.GetChild("vertical");
            if (horizontal != null) {
                bullet.AccelXRamp = ChangeSpeedTask.Ramp(horizontal, bullet.AccelX, horizontal.GetValue(this), term);
            }
            if (vertical != null) {
                bullet.AccelYRamp = ChangeSpeedTask.Ramp(vertical, bullet.AccelY, vertical.GetValue(this), term);
            }
            TaskFinished = true;
            return ERunStatus.End;
        }
    }
}
