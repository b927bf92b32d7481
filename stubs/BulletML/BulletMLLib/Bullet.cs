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
        public float TimeSpeed { get; set; }
        public float Scale { get; set; }
        // The direction the last fire of this bullet gave, for the "sequence" direction.
        public float LastFireDirection { get; set; }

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
        public void InitNode(BulletMLNode bulletNode)
        {
            Label = bulletNode.Label;
            BulletMLTask task = new BulletMLTask(bulletNode, null);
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
            X += (float)Math.Sin(Direction) * Speed * Scale * TimeSpeed;
            Y += (float)Math.Cos(Direction) * Speed * Scale * TimeSpeed;
        }
    }
}
