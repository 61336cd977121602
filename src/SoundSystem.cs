/*
 * Owns the game's audio: Creation adds an AudioListener, builds a Music player for background
 * tracks and an Effect pool for sound effects, and routes this component's LateUpdate into
 * Effect.LateUpdate. Effect does not play at once; Play only queues a request. Once per frame
 * Effect frees sources whose clips have ended, then hands queued requests to a fixed set of five
 * AudioSources, taking over a lower-priority or longest-running sound when all are busy. Music
 * forwards to BgmSystem, which crossfades between two AudioSources, exposes pause, resume and
 * crossfade as UniRx observables, and holds volume changes until a fade ends. Creation must run
 * before Bgm or Fx are used, as both are null until then.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using System.Collections.Generic;

public class SoundSystem : MonoBehaviour
{
    GameObject host;

    /// <summary>
    /// Empty until Creation replaces it, so LateUpdate does nothing before setup.
    /// </summary>
    System.Action update = () =>
    {
        // Empty.
    };

    void LateUpdate()
    {
        update();
    }

    //=====================================================================
    // PROPERTIES
    //=====================================================================
    public Music Bgm { get; private set; }

    public Effect Fx { get; private set; }

    public void Creation(App app)
    {
        this.host = this.gameObject;
        host.transform.CreateSimple<AudioListener>();
        this.Bgm = new Music(this);
        this.Fx = new Effect(this);

        this.update = () =>
        {
            Fx.LateUpdate();
        };
    }

    //==================================================================================================
    // SFX System.
    //==================================================================================================
    public class Effect
    {
        /// <summary>
        /// Play's arguments, held until the next LateUpdate hands them to a pooled source.
        /// </summary>
        public class RequestedSfxInfo
        {
            public AudioClip Clip;
            public eSFX_Priority Priority;
            public bool Loop;
            public float Delay;
        }

        /// <summary>
        /// State of one pooled AudioSource; Priority and ElapsedTime decide which source is taken
        /// over when the pool is full.
        /// </summary>
        public class ProcessingSfxInfo
        {
            public eSFX_Priority Priority;
            public AudioSource LinkedAudioSource;
            public float ElapsedTime;

            public void Play(RequestedSfxInfo request)
            {
                // Stopping first resets the slot's age and priority before the new request's
                // values are written, so a taken-over slot starts counting from zero.
                if (LinkedAudioSource.isPlaying)
                    Stop();

                Priority = request.Priority;
                LinkedAudioSource.clip = request.Clip;
                LinkedAudioSource.loop = request.Loop;

                if (request.Delay > 0.0f)
                    LinkedAudioSource.PlayDelayed(request.Delay);
                else
                    LinkedAudioSource.Play();
            }

            public void Stop()
            {
                LinkedAudioSource.Stop();
                LinkedAudioSource.clip = null;
                Priority = eSFX_Priority.Low;
                ElapsedTime = 0.0f;
            }
        }

        ProcessingSfxInfo[] fxInfoArray;

        float volumn = 1f;

        /// <summary>
        /// Pool size, fixed when Effect is constructed; at most five effects sound at once.
        /// </summary>
        readonly int s_maxAudioSourceCount = 5;

        Queue<RequestedSfxInfo> requestQueue = new Queue<RequestedSfxInfo>();

        /// <summary>
        /// Clip names already started during the current ProcessPlayRequests pass.
        /// </summary>
        HashSet<string> requestedClipNameSet = new HashSet<string>();

        public bool AllowSFX
        {
            get
            {
                if (null == App.Instance.UserProperty) return false;
                return App.Instance.UserProperty.SFX;
            }
        }
        public float Volumn
        {
            get
            {
                return volumn;
            }
            set
            {
                this.volumn = value;
                // Applies to every pooled source immediately, including ones already playing.
                Array.ForEach(fxInfoArray, e => e.LinkedAudioSource.volume = volumn);
            }
        }

        public Effect(SoundSystem soundSystem)
        {
            fxInfoArray = new ProcessingSfxInfo[s_maxAudioSourceCount];
            for (int i = 0; i < s_maxAudioSourceCount; i++)
            {
                fxInfoArray[i] = new ProcessingSfxInfo();

                var go = new GameObject("AudioSource" + i);
                // host is set in Creation before Effect is built, so it is available here.
                go.transform.parent = soundSystem.host.transform;
                fxInfoArray[i].LinkedAudioSource = go.AddComponent<AudioSource>();
                fxInfoArray[i].LinkedAudioSource.volume = volumn;
            }
        }

        /// <summary>
        /// Stop method returned.
        /// </summary>
        public System.Action Play(eSFXType type, string clipPath, float delay = 0f, bool loop = false)
        {
            var priority = PriorityBySfxType(type);
            return Play(priority, clipPath, delay, loop);
        }
        public System.Action Play(eSFXType type, AudioClip clip, float delay = 0f, bool loop = false)
        {
            var priority = PriorityBySfxType(type);
            return Play(priority, clip, delay, loop);
        }
        /// <summary>
        /// Returns null rather than a stopper when the named clip can't be loaded, so callers of
        /// this and the eSFXType string overload must check.
        /// </summary>
        public System.Action Play(eSFX_Priority priority, string name, float delay = 0f, bool loop = false)
        {
            AudioClip clip = Assets.GetSFX(name);
            if (null == clip)
                return null;

            return Play(priority, clip, delay, loop);
        }
        /// <summary>
        /// Stop method returned.
        /// </summary>
        public Action Play(eSFX_Priority priority, AudioClip clip, float delay = 0, bool loop = false)
        {
            // The stopper works by clip name: calling it stops every pooled source playing a clip
            // of that name. A stopper is returned even when sound effects are off. It does not
            // touch requests still queued, which will play at the next LateUpdate.
            var stopper = new Action(() => Stop(clip.name));
            if (!AllowSFX) return stopper;

            RequestedSfxInfo request = new RequestedSfxInfo();
            request.Priority = priority;
            request.Clip = clip;
            request.Loop = loop;
            request.Delay = delay;
            requestQueue.Enqueue(request);

            return stopper;
        }

        public void LateUpdate()
        {
            // Freeing finished sources first lets this frame's requests reuse them instead of
            // taking over a playing sound.
            UpdatePlayingSoundState();
            ProcessPlayRequests();
        }

        void UpdatePlayingSoundState()
        {
            foreach (var fxInfo in fxInfoArray)
            {
                if (null == fxInfo.LinkedAudioSource.clip) continue;

                // A slot whose clip has stopped playing is cleared here, which marks it as free
                // for the next request.
                if (fxInfo.LinkedAudioSource.isPlaying)
                    fxInfo.ElapsedTime += Time.deltaTime;
                else
                {
                    fxInfo.LinkedAudioSource.clip = null;
                    fxInfo.Priority = eSFX_Priority.Low;
                    fxInfo.ElapsedTime = 0f;
                }
            }
        }

        /// <summary>
        /// 수치상 높은 우선순위를 처리합니다.
        /// </summary>
        void ProcessPlayRequests()
        {
            // Duplicates are judged per frame: the first request for a clip name in this pass
            // wins, and later ones in the same pass are dropped whatever their priority. A clip
            // still playing from an earlier frame is not in the set, so it can start again on
            // another source.
            requestedClipNameSet.Clear(); // 중복 재생 방지
            while (requestQueue.Count > 0)
            {
                RequestedSfxInfo request = requestQueue.Dequeue(); // FIFO
                if (requestedClipNameSet.Contains(request.Clip.name))
                {
                    continue;
                }

                ProcessingSfxInfo targetSfx = null;
                eSFX_Priority lowestP = eSFX_Priority.High;
                float longestElapsedTime = float.MinValue;
                ProcessingSfxInfo emptyFxInfo = null;

                // The first free source ends the search. Otherwise the victim is the source with
                // the numerically lowest priority, ties going to the one that has played longest;
                // e.g. three sources of equal priority aged 0.2 s, 1.5 s and 0.7 s give the 1.5 s
                // one.
                foreach (var fxInfo in fxInfoArray)
                {
                    if (null == fxInfo.LinkedAudioSource.clip)
                    {
                        emptyFxInfo = fxInfo;
                        break;
                    }
                    int cp = (int)fxInfo.Priority;
                    int rp = (int)lowestP;
                    if (cp < rp)
                    {
                        targetSfx = fxInfo;
                        lowestP = fxInfo.Priority;
                        longestElapsedTime = fxInfo.ElapsedTime;
                    }
                    else if (cp == rp)
                    {
                        if (fxInfo.ElapsedTime > longestElapsedTime)
                        {
                            targetSfx = fxInfo;
                            longestElapsedTime = fxInfo.ElapsedTime;
                        }
                    }
                }

                if (null == emptyFxInfo) // 빈공간이 없으면,
                {
                    // A request is dropped only when the victim's priority value is higher than
                    // its own; an equal priority takes the slot.
                    if (targetSfx.Priority > request.Priority) continue;
                    emptyFxInfo = targetSfx;
                }

                emptyFxInfo.Play(request);
                requestedClipNameSet.Add(request.Clip.name);
            }
        }

        /// <summary>
        /// Resets each matching slot through ProcessingSfxInfo.Stop, so it is free and ageless for
        /// the next request.
        /// </summary>
        void Stop(string clipName)
        {
            foreach (var fxInfo in fxInfoArray)
            {
                if (null != fxInfo.LinkedAudioSource.clip && fxInfo.LinkedAudioSource.clip.name == clipName)
                {
                    fxInfo.Stop();
                }
            }
        }

        //========================================================================
        // TOOLS
        //========================================================================
        eSFX_Priority PriorityBySfxType(eSFXType type)
        {
            eSFX_Priority priority = eSFX_Priority.Low;
            // Battle sounds get High, UI sounds Normal, and any other type Low.
            switch (type)
            {
                case eSFXType.Battle:
                    priority = eSFX_Priority.High;
                    break;
                case eSFXType.UI:
                    priority = eSFX_Priority.Normal;
                    break;
                default:
                    priority = eSFX_Priority.Low;
                    break;
            }
            return priority;
        }
    }

    /// <summary>
    /// Plays background music through two looping AudioSources: main is the track meant to be heard
    /// and sub the one being faded out, and the two trade roles on each crossfade. currentStatus
    /// guards transitions, and volume changes requested during a fade wait in requestQueue until
    /// that fade's coroutine ends.
    /// </summary>
    public class BgmSystem : MonoBehaviour
    {
        public AudioSource BgmSourceOne;
        public AudioSource BgmSourceTwo;

        enum status
        {
            Playing,
            Pausing,
            Crossfading
        }

        AudioSource main;
        AudioSource sub;

        status currentStatus;

        float volumn = 1f;

        /// <summary>
        /// Fraction of the current track played: 30 s into a 120 s clip gives 0.25.
        /// </summary>
        public float TrackProcess
        {
            get
            {
                float totalTime = main.clip.length;
                float elapsedTime = main.time;
                return elapsedTime / totalTime;
            }
        }
        /// <summary>
        /// Only main's flag changes; after a swap the other source keeps whatever flag it had.
        /// </summary>
        public bool Loop
        {
            get
            {
                return main.loop;
            }
            set
            {
                main.loop = value;
            }
        }
        public bool IsPlaying { get { return main.isPlaying; } }

        Queue<Action> requestQueue = new Queue<Action>();

        public static BgmSystem Attach(GameObject host)
        {
            BgmSystem bgmSystem = host.AddComponent<BgmSystem>();

            Func<string, Transform, float, AudioSource> createSource = (name, parent, volumn) =>
            {
                AudioSource source = UnityExtensions.CreateSimple<AudioSource>(name);
                source.transform.parent = parent;
                source.loop = true;
                source.volume = volumn;
                return source;
            };

            bgmSystem.BgmSourceOne = bgmSystem.main = createSource("one", bgmSystem.transform, bgmSystem.volumn);
            // Only "one" starts at full volume; "two" stays silent until a crossfade makes it
            // main.
            bgmSystem.BgmSourceTwo = bgmSystem.sub = createSource("two", bgmSystem.transform, 0f);
            bgmSystem.currentStatus = status.Playing;

            return bgmSystem;
        }
        void swap()
        {
            // A paused main is resumed before it becomes sub, so the crossfade fades it out from
            // the volume pausing restored rather than leaving it frozen.
            if (currentStatus == status.Pausing)
            {
                main.UnPause();
                currentStatus = status.Playing;
            }

            if (main == BgmSourceOne)
            {
                main = BgmSourceTwo;
                sub = BgmSourceOne;
            }
            else
            {
                main = BgmSourceOne;
                sub = BgmSourceTwo;
            }
        }

        public IObservable<Unit> Pause(float duration = 0.5f)
        {
            return Observable.Create<Unit>(observer =>
            {
                // The fade starts on subscription, and only from Playing; while already paused or
                // crossfading the observable completes at once. The returned disposable stops
                // nothing, so unsubscribing does not cancel a running fade.
                if (currentStatus == status.Playing)
                {
                    StartCoroutine(pausing(duration, () =>
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    }));
                }
                else
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }
                return Disposable.Create(() =>
                {
                    // dispose routine.
                });
            });
        }

        public IObservable<Unit> Resume(float duration = 0.5f)
        {
            return Observable.Create<Unit>(observer =>
            {
                // Only a paused track is resumed; in any other state the observable completes at
                // once.
                if (currentStatus != status.Pausing)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    return Disposable.Create(() => { });
                }

                StartCoroutine(resuming(duration, () =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }));
                return Disposable.Create(() =>
                {
                    // dispose routine.
                });
            });
        }

        public IObservable<Unit> Crossfading(AudioClip clip, float duration, bool ignoreEqualBgm)
        {
            return Observable.Create<Unit>(observer =>
            {
                // With ignoreEqualBgm, asking for the clip already on main completes at once
                // without restarting it.
                if (ignoreEqualBgm)
                {
                    // Do nothing.
                    if (null != main.clip && main.clip.Equals(clip))
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                        return Disposable.Create(() => { });
                    }
                }

                this.swap();
                StartCoroutine(crossfading(clip, duration, () =>
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                }));
                return Disposable.Create(() =>
                {
                    // dispose routine.
                });
            });
        }

        IEnumerator crossfading(AudioClip clip, float duration, Action completed)
        {
            main.volume = 0;
            float subVolume = sub.volume;
            float lastTime = 0f;
            currentStatus = status.Crossfading;
            main.clip = clip;
            if (null != main.clip) main.Play();

            // Linear fade over duration: with duration 2, volumn 1 and sub at 1, main is 0.25 and
            // sub 0.75 after 0.5 s. With duration 0 the ratio is infinite after the first frame,
            // so the loop ends at once; if sub is already silent it never runs. Final volumes are
            // then set exactly.
            while (sub.volume > 0f)
            {
                lastTime += Time.deltaTime;
                main.volume = volumn * (lastTime / duration);
                sub.volume = subVolume - (subVolume * (lastTime / duration));
                yield return null;
            }
            currentStatus = status.Playing;
            main.volume = volumn;
            sub.volume = 0f;

            // Runs the one volume change deferred by RequestChangeOptionVolumn, if any, now that
            // no fade is writing main.volume.
            if (requestQueue.Count > 0)
                requestQueue.Dequeue()();
            completed();
        }

        IEnumerator pausing(float duration, Action completed)
        {
            currentStatus = status.Pausing;
            // The track playing now is the one faded and paused, even if a crossfade swaps main
            // during the fade.
            AudioSource source = main;
            float startVolume = source.volume;

            float lastTime = 0f;
            // Durations of 0.01 s or less pause immediately with no fade.
            if (duration > 0.01f)
            {
                while (source.volume > 0f)
                {
                    lastTime += Time.deltaTime;
                    source.volume = startVolume - startVolume * (lastTime / duration);
                    yield return null;
                }
            }
            source.Pause();
            // Restored after pausing so a later swap fades the old track out from its real level.
            source.volume = startVolume; // rechage volume
            
            if (requestQueue.Count > 0)
                requestQueue.Dequeue()();
            completed();
        }

        IEnumerator resuming(float duration, Action completed)
        {
            main.UnPause();
            main.volume = 0;
            float lastTime = 0f;
            // Rises from 0 to volumn linearly; e.g. duration 0.5 reaches half volume after 0.25 s.
            while (main.volume < volumn)
            {
                lastTime += Time.deltaTime;
                main.volume = volumn * (lastTime / duration);
                yield return null;
            }
            currentStatus = status.Playing;
            main.volume = volumn;

            if (requestQueue.Count > 0)
                requestQueue.Dequeue()();
            completed();
        }

        public void RequestChangeOptionVolumn(float volumn)
        {
            // Clearing first keeps only the newest deferred change, so several changes during one
            // fade apply just the last.
            requestQueue.Clear();
            this.volumn = volumn;
            if(currentStatus == status.Playing) main.volume = this.volumn;
            else requestQueue.Enqueue(()=> main.volume = this.volumn);
        }
    }

    public class Music
    {
        BgmSystem system;

        float volumn = 1f;

        public bool AllowBGM
        {
            get
            {
                // With no user settings loaded, music is treated as switched off.
                if (null == App.Instance.UserProperty) return false;
                return App.Instance.UserProperty.BGM;
            }
        }
        public float TrackProcess
        {
            get
            {
                return system.TrackProcess;
            }
        }
        public bool Loop
        {
            get { return system.Loop; }
            set { system.Loop = value; }
        }
        public bool IsPlaying
        {
            get { return system.IsPlaying; }
        }
        public float Volumn
        {
            get
            {
                return volumn;
            }
            set
            {
                // Clamped to 0..1 and handed to the player, which applies it once a running fade ends.
                volumn = Mathf.Clamp(value, 0, 1);
                system.RequestChangeOptionVolumn(volumn);
            }
        }

        public Music(SoundSystem soundSystem)
        {
            var go = new GameObject("Bgm");
            go.transform.parent = soundSystem.host.transform;
            system = BgmSystem.Attach(go);
            // Attach already makes both sources loop; this sets main's flag again through the Loop
            // property.
            system.Loop = true;
        }
        public IDisposable Change(string bgmFileName, float duration = 0f, bool ignoreEqualBgm = true)
        {
            AudioClip bgm = Assets.GetMusic(bgmFileName);
            return Change(bgm, duration, ignoreEqualBgm);
        }

        public IDisposable Change(AudioClip bgmClip, float duration = 0f, bool ignoreEqualBgm = true)
        {
            // With music switched off nothing changes and an empty disposable is returned, so
            // callers can always dispose the result.
            if (!AllowBGM) return Disposable.Create(() => { });

            // Subscribing here starts the crossfade immediately, and Music's default duration of 0
            // makes it an instant switch. A null clip is accepted: it is set on main without
            // playing, so the old track just fades out.
            return system.Crossfading(bgmClip, duration, ignoreEqualBgm).Subscribe();
        }

        public IDisposable Pause(float duration = 0.5f)
        {
            if (!AllowBGM) return Disposable.Create(() => { });

            return system.Pause(duration).DoOnCompleted(() =>
            {
                // Nothing.
            }).Subscribe();
        }

        public IDisposable Resume(float duration = 0.5f)
        {
            if (!AllowBGM) return Disposable.Create(() => { });

            return system.Resume(duration).DoOnCompleted(() =>
            {
                //Nothing.
            }).Subscribe();
        }
    }
}
