// Stand-in for UnityEngine's Physics2D (engine stand-in; no Unity here): velocity motion, overlap begin/end messages and mouse messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        sealed class Contact
        {
            public Collider2D A;
            public Collider2D B;
            public GameObject ObjectA;
            public GameObject ObjectB;
            public Rigidbody2D BodyA;
            public Rigidbody2D BodyB;
            public bool Trigger;
        }

        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static GameObject mouseTarget;
        static bool mouseHeld;

        static Physics2D()
        {
            Engine.WorldReset += () =>
            {
                contacts.Clear();
                mouseTarget = null;
                mouseHeld = false;
            };
        }

        // Called by the engine loop after each FixedUpdate.
        internal static void EngineStep()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // The transform moves by velocity times the step, and nothing here changes the
                // velocity. There is no gravity, drag or push-back between bodies, unlike Unity,
                // where a dynamic Rigidbody2D falls under gravity and colliding bodies are kept
                // apart.
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            UpdateContacts(Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToArray());
        }


        // Pairs where at least one side has a Rigidbody2D (and not the same one) touch or overlap;
        // a pair is a trigger contact if either collider is a trigger.
        static void UpdateContacts(Collider2D[] colliders)
        {
            Rigidbody2D[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var touching = new HashSet<long>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j]))
                    {
                        continue;
                    }
                    if (!Overlaps(colliders[i], colliders[j]))
                    {
                        continue;
                    }
                    long key = PairKey(colliders[i], colliders[j]);
                    touching.Add(key);
                    if (!contacts.ContainsKey(key))
                    {
                        var contact = new Contact
                        {
                            A = colliders[i],
                            B = colliders[j],
                            ObjectA = colliders[i].gameObject,
                            ObjectB = colliders[j].gameObject,
                            BodyA = bodies[i],
                            BodyB = bodies[j],
                            Trigger = colliders[i].isTrigger || colliders[j].isTrigger
                        };
                        contacts[key] = contact;
                        Notify(contact, true);
                    }
                }
            }
            foreach (long key in contacts.Keys.Where(k => !touching.Contains(k)).ToList())
            {
                Contact contact = contacts[key];
                contacts.Remove(key);
                Notify(contact, false);
            }
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            var circleA = a as CircleCollider2D;
            if (circleA != null)
            {
                return b.DistanceTo(circleA.Center) <= circleA.WorldRadius;
            }
            var circleB = b as CircleCollider2D;
            if (circleB != null)
            {
                return a.DistanceTo(circleB.Center) <= circleB.WorldRadius;
            }
            Vector2 gap = a.Center - b.Center;
            Vector2 reach = a.HalfSize + b.HalfSize;
            return Mathf.Abs(gap.x) <= reach.x && Mathf.Abs(gap.y) <= reach.y;
        }

        static long PairKey(Collider2D a, Collider2D b)
        {
            long first = Math.Min(a.GetInstanceID(), b.GetInstanceID());
            long second = Math.Max(a.GetInstanceID(), b.GetInstanceID());
            return (first << 32) | (uint)second;
        }

        static void Notify(Contact contact, bool begin)
        {
            // Only the enter and exit messages are sent. Unity also sends OnCollisionStay2D or
            // OnTriggerStay2D on each step while a pair keeps touching.
            string message = contact.Trigger
                ? (begin ? "OnTriggerEnter2D" : "OnTriggerExit2D")
                : (begin ? "OnCollisionEnter2D" : "OnCollisionExit2D");
            Send(contact.ObjectA, message, contact.Trigger ? (object)contact.B : new Collision2D(contact.B, contact.ObjectB, contact.BodyB));
            Send(contact.ObjectB, message, contact.Trigger ? (object)contact.A : new Collision2D(contact.A, contact.ObjectA, contact.BodyA));
        }

        // Button 0 going down over a collider sends OnMouseDown to the topmost one (nearest the
        // camera, then the last found); it gets OnMouseDrag while held and OnMouseUp (and
        // OnMouseUpAsButton if still under the pointer) on release. Called by the engine loop once a
        // frame, after the fixed steps.
        internal static void EngineMouseStep()
        {
            // Only button 0 and these four messages are handled. Unity also sends OnMouseEnter,
            // OnMouseOver and OnMouseExit as the pointer moves over colliders.
            bool down = Input.GetMouseButtonDown(0);
            bool up = Input.GetMouseButtonUp(0);
            if (down)
            {
                mouseTarget = Pick();
                mouseHeld = true;
                Send(mouseTarget, "OnMouseDown", null);
            }
            else if (mouseHeld && !up)
            {
                Send(mouseTarget, "OnMouseDrag", null);
            }
            if (up && mouseHeld)
            {
                GameObject target = mouseTarget;
                mouseTarget = null;
                mouseHeld = false;
                Send(target, "OnMouseUp", null);
                if (target != null && Pick() == target)
                {
                    Send(target, "OnMouseUpAsButton", null);
                }
            }
        }

        // The collider under the pointer, looked for only when the button goes down or up.
        static GameObject Pick()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return null;
            }
            Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
            Collider2D best = null;
            foreach (Collider2D collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider.isActiveAndEnabled && collider.OverlapPoint(point)
                    && (best == null || collider.transform.position.z <= best.transform.position.z))
                {
                    best = collider;
                }
            }
            return best == null ? null : best.gameObject;
        }

        static void Send(GameObject target, string message, object argument)
        {
            if (target != null)
            {
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
