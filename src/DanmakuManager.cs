/*
 * Queues text messages from any thread and shows them one at a time as text sliding right to left
 * across a Canvas, with at least about a second between shown items. Shoot appends to danmuInfos
 * and starts or wakes the background DoShoot loop. That loop paces, drops stale entries and calls
 * ShootOne, which moves to the canvas dispatcher, picks a lane with usableLine and reuses an
 * element from a fixed ring. The elements' animation Completed handlers and the ring reuse keep
 * curCount and lastInline up to date. ReleaseShoot nulls the queue, which ends the loop and makes
 * later Shoot calls do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using RainUtils;

namespace Rain
{
    public class DanmakuManager
    {
        /// <summary>
        /// Number of horizontal lanes; lastInline holds one slot per lane, and with the spacing
        /// below lane 7 sits at y = 7 * 48 + 8 = 344.
        /// </summary>
        public const int LINE_COUNT = 8;

        /// <summary>
        /// Size of the element ring and also the on-screen count at which DoShoot pauses before
        /// shooting more.
        /// </summary>
        public const int MAX_ELEMENT_COUNT = 15;

        public delegate int GetHWndHandler(); //定义一个delegate
        /// <summary>
        /// Queried by ShootOne for a handle passed to WndUtils.GetHeightScale; -1 is used when
        /// there is no handler or it throws.
        /// </summary>
        public event GetHWndHandler GetHWnd;

        public delegate double GetSpeedRatioHandler();
        /// <summary>
        /// Supplies the base speed factor for ShootOne; 0.1 is used when there is no handler or it
        /// throws.
        /// </summary>
        public event GetSpeedRatioHandler GetSpeedRatio;


        private int lineHeight = 48;
        private int paddingTop = 8;
        /// <summary>
        /// Assigned to every element before its width is measured.
        /// </summary>
        private double fontSize = 36;
        /// <summary>
        /// Set after each shown item and read by DoShoot to keep shots 1000 ms apart; it starts at
        /// construction, so an item shot at once still waits until a second after the manager was
        /// created.
        /// </summary>
        private DateTime _lastShootTime = DateTime.Now;

        /// <summary>
        /// When false, Shoot queues only showAlways items, and DoShoot consumes without showing any
        /// queued item that is not showAlways.
        /// </summary>
        public bool ShowAnim;
        /// <summary>
        /// Empties the queue and frees all lanes; curCount is reset without stopping running
        /// animations, whose later Completed does not take it below zero.
        /// </summary>
        public void ClearInLine()
        {
            if (danmuInfos != null && danmuInfos.Count > 0)
            {
                lock (danmuInfos)
                {
                    danmuInfos.Clear();
                    // The read index is reset with the Clear so the next item read is the first of
                    // whatever is queued afterwards.
                    textSeek = 0;
                }
            }
            for (int i = 0; i < DanmakuManager.LINE_COUNT; i++)
            {
                // With every slot null, usableLine hands out lanes from 0 again even while earlier
                // elements are still moving.
                lastInline[i] = null;
            }
            curCount = 0;
        }


        /// <summary>
        /// Reads element positions in canvas coordinates, so it must run on the canvas's dispatcher
        /// thread, as it does from ShootOne.
        /// </summary>
        public int usableLine()
        {
            //首先屏幕上是否空着某行
            for (int i = 0; i < DanmakuManager.LINE_COUNT; i++)
            {
                if (lastInline[i] == null)
                    return i;
            }
            //屏幕上是否有空闲某行可用
            for (int i = 0; i < DanmakuManager.LINE_COUNT; i++)
            {
                if (lastInline[i] == null)
                    return i;
                // A lane is reusable once its latest element's left edge is more than its width
                // plus 100 px left of the right edge; e.g. canvas 1000, element 300 wide at X 550
                // gives 550 < 600, so the lane is returned.
                if (lastInline[i].TransformToAncestor(container).Transform(new Point(0, 0)).X <
                    container.ActualWidth - lastInline[i].Width - 100)
                    return i;
            }
            //随机取一个
            return new Random().Next(0, DanmakuManager.LINE_COUNT);
        }

        public int lineLocationY(int line)
        {
            // E.g. lane 3 gives 3 * 48 + 8 = 152 as the top margin.
            return line * lineHeight + paddingTop;
        }


        /// <summary>
        /// Elements are added to and removed from it only on its dispatcher thread.
        /// </summary>
        private Canvas container;
        private bool enableShadowEffect;

        /// <summary>
        /// Latest element placed in each lane; cleared when that element's shot ends, is displaced
        /// by reuse, or fails.
        /// </summary>
        private FrameworkElement[] lastInline;

        /// <summary>
        /// Pending items, also the monitor Shoot pulses and DoShoot waits on; null after
        /// ReleaseShoot.
        /// </summary>
        private List<DanmuInfo> danmuInfos;
        /// <summary>
        /// Index of the next item to consume; entries before it are already handled and are removed
        /// in batches by DoShoot.
        /// </summary>
        private int textSeek;
        private System.Threading.Thread shootThread;

        /// <summary>
        /// Elements counted as on screen: raised per ShootOne, lowered on Completed, on ring reuse,
        /// or on failure.
        /// </summary>
        private int curCount;

        private ShadowDanmaku2[] danmakus;
        /// <summary>
        /// Next ring slot; it only grows and is wrapped into range by ShootOne.
        /// </summary>
        private int danmakuSeek;

        public DanmakuManager(Canvas canvas, bool enableShadow, GetHWndHandler getHWnd, GetSpeedRatioHandler getSpeedRatio)
        {
            container = canvas;
            lastInline = new FrameworkElement[DanmakuManager.LINE_COUNT];
            enableShadowEffect = enableShadow;

            if (getHWnd != null)
            {
                // Handlers are subscribed only when given, so the null checks in ShootOne fall
                // back to the defaults.
                GetHWnd += getHWnd;
            }
            if (getSpeedRatio != null)
            {
                GetSpeedRatio += getSpeedRatio;
            }

            ShowAnim = true;

            danmuInfos = new List<DanmuInfo>();
            textSeek = 0;
            shootThread = null;
            danmakus = new ShadowDanmaku2[MAX_ELEMENT_COUNT];
            danmakuSeek = 0;
        }
        /// <summary>
        /// Clearing shootThread and danmuInfos also makes a DoShoot loop that survives the abort
        /// leave on its next check; errors from Abort are swallowed.
        /// </summary>
        public void ReleaseShoot()
        {
            if (shootThread != null && shootThread.IsAlive)
            {
                try
                {
                    shootThread.Abort();
                }
                catch
                {
                }
            }
            shootThread = null;
            if (danmuInfos != null)
            {
                danmuInfos.Clear();
                danmuInfos = null;
            }
            textSeek = 0;

            if (danmakus != null)
            {
                for (int i = 0; i < danmakus.Length; i++)
                {
                    danmakus[i] = null;
                }
                danmakus = null;
            }
            danmakuSeek = 0;
        }
        /// <summary>
        /// Callable from any thread; ShowAnim is checked again under the lock, so a message passing
        /// the first check is dropped if ShowAnim turned false meanwhile.
        /// </summary>
        public void Shoot(string text, bool showAlways)
        {
            //showAlways 总是显示
            if ((danmuInfos != null) && (ShowAnim || showAlways))
            {
                DanmuInfo di = new DanmuInfo() { danmu = text, time = DateTime.Now, showAlways = showAlways };
                lock (danmuInfos)
                {
                    if (ShowAnim || showAlways)
                    {
                        danmuInfos.Add(di);

                        // A new worker is started when none is alive; otherwise PulseAll wakes a
                        // worker blocked in Monitor.Wait, which resumes once this lock is
                        // released.
                        if (shootThread == null || !shootThread.IsAlive)
                        {
                            shootThread = new System.Threading.Thread(DoShoot);
                            shootThread.IsBackground = true;
                            shootThread.Start();
                        }
                        else
                        {
                            System.Threading.Monitor.PulseAll(danmuInfos);
                        }
                    }
                }
            }
        }

        private void DoShoot()
        {
            while (true)
            {
                if (danmuInfos == null || shootThread == null)
                {
                    break;
                }
                try
                {
                    if (textSeek < danmuInfos.Count)
                    {
                        // Time left until a full 1000 ms has passed since the last shot.
                        int waitMs = 1000 - (int)(DateTime.Now - _lastShootTime).TotalMilliseconds;
                        // Consumed entries are compacted only when more than 100 ms must be waited
                        // anyway; TryEnter gives up after 100 ms, and waitMs is recomputed because
                        // compaction used part of the wait. E.g. last shot 300 ms ago gives 700,
                        // compact, then sleep the remainder.
                        if (textSeek > 0 && waitMs > 100)
                        {
                            if (System.Threading.Monitor.TryEnter(danmuInfos, 100))
                            {
                                try
                                {
                                    danmuInfos.RemoveRange(0, textSeek);
                                    textSeek = 0;
                                }
                                finally
                                {
                                    System.Threading.Monitor.Exit(danmuInfos);
                                }
                            }
                            waitMs = 1000 - (int)(DateTime.Now - _lastShootTime).TotalMilliseconds;
                        }

                        if (waitMs > 0)
                        {
                            System.Threading.Thread.Sleep(waitMs);
                        }

                        // While 15 or more elements are counted, sleeps in 500 ms steps at most 20
                        // times (10 s), then shoots regardless.
                        for (int i = 10000; (curCount >= MAX_ELEMENT_COUNT) && (i > 0); i -= 500)
                        {
                            System.Threading.Thread.Sleep(500);
                        }

                        // Stops before the last entry, so the newest item is always taken even
                        // when stale; a showAlways entry also stops the skipping. E.g. [a 5 s old,
                        // b 3 s, c 0.5 s] from index 0 skips a and b and shows c.
                        while (textSeek < danmuInfos.Count - 1)
                        {
                            if (danmuInfos[textSeek].showAlways)
                            {
                                break;
                            }
                            else
                            {
                                TimeSpan ts = DateTime.Now - danmuInfos[textSeek].time;
                                if (ts.TotalMilliseconds < 2000) //弹幕等待shoot时间超过2秒则丢弃
                                {
                                    break;
                                }
                                textSeek++;
                            }
                        }

                        // An item that may not be shown is still consumed by the increment below.
                        if (this.ShowAnim || danmuInfos[textSeek].showAlways)
                        {
                            ShootOne(danmuInfos[textSeek].danmu);
                            _lastShootTime = DateTime.Now;
                        }

                        textSeek++;
                    }
                    else
                    {
                        // Queue drained: under the lock, clears and waits for Shoot's pulse (Wait
                        // releases the lock); if items arrived meanwhile, only compacts. If the
                        // lock is not had within 1 s, the loop retries.
                        if (System.Threading.Monitor.TryEnter(danmuInfos, 1000))
                        {
                            try
                            {
                                if (textSeek >= danmuInfos.Count)
                                {
                                    danmuInfos.Clear();
                                    textSeek = 0;
                                    System.Threading.Monitor.Wait(danmuInfos);
                                }
                                else
                                {
                                    danmuInfos.RemoveRange(0, textSeek);
                                    textSeek = 0;
                                }
                            }
                            finally
                            {
                                System.Threading.Monitor.Exit(danmuInfos);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Other exceptions are swallowed and the loop goes on with the next iteration.
                    if (ex is System.Threading.ThreadAbortException)
                        break;
                }
            }
        }
        private void ShootOne(string text)
        {
            // From the worker this re-enters on the dispatcher with a synchronous Invoke, so
            // DoShoot blocks until the element is placed; exceptions there are swallowed.
            if (!container.Dispatcher.CheckAccess())
            {
                container.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        ShootOne(text);
                    }
                    catch
                    { }
                }));
                return;
            }
            int line = usableLine();
            ShadowDanmaku2 Danmaku = null;
            try
            {
                // Raised before anything that can throw; the catch below lowers it again.
                curCount++;
                while (danmakuSeek < 0) //处理int溢出情况
                    danmakuSeek += MAX_ELEMENT_COUNT;
                if (danmakuSeek >= MAX_ELEMENT_COUNT)
                    danmakuSeek = danmakuSeek % MAX_ELEMENT_COUNT;
                // Slots are filled lazily and later reused in ring order, so an element still on
                // screen can be given new text; its last shot then ends here as in Completed.
                if (danmakus[danmakuSeek] == null)
                {
                    // A new element gets its random color here; enableShadowEffect false drops its
                    // shadow.
                    Danmaku = new ShadowDanmaku2(text);
                    if (!enableShadowEffect)
                        Danmaku.Effect = null;
                    danmakus[danmakuSeek] = Danmaku;
                }
                else
                {
                    Danmaku = danmakus[danmakuSeek];
                    if (container.Children.Contains(Danmaku))
                    {
                        curCount--;
                        container.Children.Remove(Danmaku);
                        if (Danmaku.LineIndex >= 0 && Danmaku.LineIndex < DanmakuManager.LINE_COUNT)
                        {
                            if (lastInline[Danmaku.LineIndex] == Danmaku)
                                lastInline[Danmaku.LineIndex] = null;
                            Danmaku.LineIndex = -1;
                        }
                    }
                    // Only the text changes, so a reused element keeps the color it was created
                    // with.
                    Danmaku.Text = text;
                }
                danmakuSeek++;

                Danmaku.FontSize = fontSize;
                //测量文字宽度
                FormattedText ft = new FormattedText(text, System.Globalization.CultureInfo.CurrentUICulture,
                    FlowDirection.LeftToRight, new Typeface(Danmaku.FontFamily, Danmaku.FontStyle
                    , Danmaku.FontWeight, Danmaku.FontStretch), Danmaku.FontSize, Brushes.Black);

                Danmaku.Width = ft.Width;

                // The lane sets only the top margin; the horizontal position comes from the
                // TranslateTransform below.
                Danmaku.Margin = new System.Windows.Thickness(0, lineLocationY(line), 0, 0);
                container.Children.Add(Danmaku);
                Danmaku.LineIndex = line;
                lastInline[line] = Danmaku;
                DoubleAnimation anim = null;
                // The Completed handler is attached once per pooled element; later shots reuse
                // this animation with new From, To and SpeedRatio.
                if (Danmaku.anim == null)
                {
                    anim = new DoubleAnimation();
                    anim.Completed += (object o, EventArgs a) =>
                        {
                            // A clock replaced by a later shot no longer owns the element.
                            if (o != Danmaku.clock)
                                return;
                            if (curCount > 0)
                                curCount--;
                            container.Children.Remove(Danmaku);
                            if (Danmaku.LineIndex >= 0 && Danmaku.LineIndex < DanmakuManager.LINE_COUNT)
                            {
                                if (lastInline[Danmaku.LineIndex] == Danmaku)
                                    lastInline[Danmaku.LineIndex] = null;
                                Danmaku.LineIndex = -1;
                            }
                        };
                    Danmaku.anim = anim;
                }
                else
                    anim = Danmaku.anim;
                // Starts with the left edge at the canvas's right edge and ends at minus its
                // width, just off the left side.
                double W = container.RenderSize.Width;
                anim.From = W;
                int hwnd = -1;
                try
                {
                    if (GetHWnd != null)
                    {
                        hwnd = GetHWnd();
                    }
                }
                catch
                {
                }

                int OffsetPixels = (int)(1600 * WndUtils.GetHeightScale(hwnd)); //使用高度来计算缩放摒弃了窗口宽度可以更改的情况 
                anim.To = -Danmaku.Width;
                double speedRatio = 0.1;
                try
                {
                    if (GetSpeedRatio != null)
                    {
                        speedRatio = GetSpeedRatio();
                    }
                }
                catch
                {
                }

                // This reduces to speedRatio * (W + OffsetPixels) / (W + Width); with the
                // animation's default one-second duration the element then moves speedRatio * (W +
                // OffsetPixels) px per second whatever its width. E.g. 0.1, W 1000, Width 200,
                // offset 1600 gives ratio 0.217, 260 px/s, about 4.6 s on screen.
                anim.SpeedRatio = speedRatio * (anim.From.Value - anim.To.Value - Danmaku.Width) / (anim.From.Value - anim.To.Value) * (W + OffsetPixels) / W;
                TranslateTransform tt = new TranslateTransform();
                Danmaku.RenderTransform = tt;
                // The clock is stored before being applied, so only this shot's Completed passes
                // the ownership check in the handler.
                Danmaku.clock = anim.CreateClock();
                tt.ApplyAnimationClock(TranslateTransform.XProperty, Danmaku.clock);
            }
            catch (Exception ex)
            {
                if (ex is System.Threading.ThreadAbortException)
                    throw ex;

                // Undoes the count and frees the element and its lane so a failed shot does not
                // block DoShoot's pause check or hold a lane.
                curCount--;
                try
                {
                    if (Danmaku != null)
                    {
                        if (container.Children.Contains(Danmaku))
                            container.Children.Remove(Danmaku);
                        if (Danmaku.LineIndex >= 0 && Danmaku.LineIndex < DanmakuManager.LINE_COUNT)
                        {
                            if (lastInline[Danmaku.LineIndex] == Danmaku)
                                lastInline[Danmaku.LineIndex] = null;
                            Danmaku.LineIndex = -1;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Queue entry; time feeds the 2 s staleness skip, and showAlways bypasses both ShowAnim
        /// and that skip.
        /// </summary>
        public class DanmuInfo
        {
            public string danmu;
            public DateTime time;
            public bool showAlways;
        }
    }
}
