/*
 * Replaces the missing part of BulletMLLib (the C# BulletML library): the bullet that runs a
 * pattern's tasks and moves one step each frame, the manager interface it reports to, and the
 * tasks' run status. Written from the callers in src/ (TopBullet, BulletObject, the task files,
 * EnemyBulletPool).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BulletMLLib {
    public enum ERunStatus {
        End,
        Stop
    }

    public interface IBulletManager {
        float Rank { get; }
        Bullet CreateBullet(Bullet source);
        void RemoveBullet(Bullet bullet);
        Vector2 PlayerPosition(Bullet bullet);
        void Trigger(Bullet bullet, string flag);
    }

    public abstract class Bullet {
        // A change that a changeSpeed, changeDirection or accel spreads over its term, one step a frame.
        public struct Ramp {
            public float Step;
            public int Frames;

            public Ramp(float step, int frames)
            {
                Step = step;
                Frames = frames;
            }

            public float Apply(float value)
            {
                if (Frames <= 0) {
                    return value;
                }
                Frames--;
                return value + Step;
            }
        }

        protected Bullet(IBulletManager bulletManager)
        {
            MyBulletManager = bulletManager;
            Tasks = new List<BulletMLTask>();
            TimeSpeed = 1.0f;
            Scale = 1.0f;
        }

        public IBulletManager MyBulletManager { get; private set; }
        public List<BulletMLTask> Tasks { get; private set; }
        public string Label { get; set; }
        public abstract float X { get; set; }
        public abstract float Y { get; set; }
        // Radians, clockwise from up; speed in pattern units a frame, Scale turning them into world units.
        public float Direction { get; set; }
        public float Speed { get; set; }
        // The accel velocity, right and down, in pattern units a frame.
        public float AccelX { get; set; }
        public float AccelY { get; set; }
        public float TimeSpeed { get; set; }
        public float Scale { get; set; }
        // What the last fire of this bullet gave, for the "sequence" types.
        public float LastFireDirection { get; set; }
        public float LastFireSpeed { get; set; }
        public Ramp SpeedRamp, DirectionRamp, AccelXRamp, AccelYRamp;

        public abstract void InitBullet();

        public float AimDirection()
        {
            Vector2 player = MyBulletManager.PlayerPosition(this);
            return Mathf.Atan2(player.x - X, player.y - Y);
        }

        // Starts every <action label="top..."> of a pattern on this bullet.
        public void InitTopNode(BulletMLNode pattern)
        {
            Tasks.Clear();
            foreach (BulletMLNode child in pattern.Children) {
                if (child.Name == "action" && child.Label.StartsWith("top")) {
                    AddTask(BulletMLTask.Create(child, null));
                }
            }
        }

        // Gives a fired bullet its <bullet>'s label and actions, then lets it show itself.
        public void InitNode(BulletMLNode bulletNode, float[] bulletParams)
        {
            Label = bulletNode.Label;
            BulletMLTask task = new BulletMLTask(bulletNode, null);
            task.Params = bulletParams;
            task.ParseTasks();
            AddTask(task);
            InitBullet();
        }

        void AddTask(BulletMLTask task)
        {
            Tasks.Add(task);
            task.InitTask(this);
        }

        // One frame: run the tasks, then move.
        public void Update()
        {
            foreach (BulletMLTask task in Tasks) {
                if (!task.TaskFinished) {
                    task.Run(this);
                }
            }
            Speed = SpeedRamp.Apply(Speed);
            Direction = DirectionRamp.Apply(Direction);
            AccelX = AccelXRamp.Apply(AccelX);
            AccelY = AccelYRamp.Apply(AccelY);
            X += ((float)Math.Sin(Direction) * Speed + AccelX) * Scale * TimeSpeed;
            Y += ((float)Math.Cos(Direction) * Speed - AccelY) * Scale * TimeSpeed;
        }
    }
}
