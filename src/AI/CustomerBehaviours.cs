/*
 * Drives a gym customer's visit as nested coroutines, each started with runner.Run and awaited
 * with runner.WaitFor. CustomerFlow enters the gym and works out on gym equipment while stamina
 * lasts. It then rests on furniture and repeats while furniture retains the customer and
 * satisfaction stays positive, then exits and despawns. All steps share per-customer state through
 * the runner's entity container, chiefly CustomerEquipmentUse.Target: the find steps set it, the
 * straddle and use steps consume it, and UnstraddleEquipment clears it. Satisfaction drains while
 * nothing free can be found, and a value at or below zero makes the searches give up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace AI {
    public static class CustomerBehaviours {
        /// <summary>
        /// A Target already set on entry means a resumed visit: entering is skipped, and if that
        /// Target is furniture the first equipment phase is skipped too, so FindAndUseFurniture,
        /// whose search loop only runs while Target is null, goes straight to straddling it.
        /// </summary>
        public static IEnumerator<float> CustomerFlow<T>(IRunner<T> runner) {
            var container = runner.Container;

            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var furnitureRetention = container.GetEntity<FurnitureRetention>();
            var customerEquipmentUse = container.GetEntity<CustomerEquipmentUse>();
            
            // The retention counter covers this run of the flow only, so it restarts at zero each
            // time.
            furnitureRetention.ConsequentialRetains = 0;
            if (customerEquipmentUse.Target == null) {
                yield return runner.WaitFor(runner.Run(EnterGym(runner)));    
            }

            if (customerEquipmentUse.Target != null && customerEquipmentUse.Target.Equipment is GymEquipment ||
                customerEquipmentUse.Target == null) {
                yield return runner.WaitFor(runner.Run(FindAndUseEquipment(runner, true)));
                // Clearing the history after each phase lets the next phase pick equipment that
                // was used earlier in the visit.
                usageHistory.AlreadyUsed.Clear();
            }

            // Each pass rests on furniture and, while satisfaction is positive, returns to
            // equipment; another pass happens only when UseFurniture rolled a retain and
            // satisfaction is still above zero.
            do {
                yield return runner.WaitFor(runner.Run(FindAndUseFurniture(runner)));
                usageHistory.AlreadyUsed.Clear();
                if (satisfaction.Satisfaction > 0) {
                    yield return runner.WaitFor(runner.Run(FindAndUseEquipment(runner, false)));
                }
            } while (furnitureRetention.Retain && satisfaction.Satisfaction > 0);

            yield return runner.WaitFor(runner.Run(ExitGym(runner)));
        }

        /// <summary>
        /// Repeats find, walk, straddle, use and unstraddle while stamina is above zero;
        /// UnstraddleEquipment clears Target, so every round searches again. With firstRun set, the
        /// search may come back empty when stamina is below maximum, which ends this phase early
        /// and sends the customer on to furniture.
        /// </summary>
        private static IEnumerator<float> FindAndUseEquipment<T>(IRunner<T> runner, bool firstRun) {
            var container = runner.Container;
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerEquipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var preferredEquipment = container.GetEntity<PreferredEquipment>();
            while (customerState.Stamina.Value > 0) {
                while (customerEquipmentUse.Target == null) {
                    
                    // An unmet preference is tried first; GoFindPreferredEquipment leaves Target
                    // null when the machine is unaffordable or stays busy, and the general search
                    // below takes over.
                    if (preferredEquipment != null && !preferredEquipment.Satisfied) {
                        yield return runner.WaitFor(runner.Run(GoFindPreferredEquipment(runner, preferredEquipment.EquipmentName)));
                    }
                    
                    if (customerEquipmentUse.Target == null) {
                        yield return runner.WaitFor(runner.Run(FindFreeGymEquipment(runner, firstRun)));
                        // Negative satisfaction means the search gave up, so the whole phase ends;
                        // an empty search that left satisfaction at exactly zero ends it through
                        // the else branch below.
                        if (satisfaction.Satisfaction < 0) {
                            yield break;
                        }
                    }
                    if (customerEquipmentUse.Target != null) {
                        // Leaving for the machine frees the waiting spot taken at check-in.
                        Singleton<ServiceLocator>.Instance.GetService<IGymService>().Reception.FreeSpot(runner.Owner);
                        var destination = customerEquipmentUse.Target.transform.position;
                        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, destination, 2f)));
                        // Another customer may take the machine during the walk; clearing Target
                        // sends the loop back to searching.
                        if (!customerEquipmentUse.Target.IsAvailable) {
                            customerEquipmentUse.Target = null;
                        }
                    } else {
                        yield break;
                    }
                }
                yield return runner.WaitFor(runner.Run(StraddleEquipment(runner)));
                yield return runner.WaitFor(runner.Run(UseGymEquipment(runner)));
                yield return runner.WaitFor(runner.Run(UnstraddleEquipment(runner)));
            }
        }

        /// <summary>
        /// Walks toward the named machine and waits near it for up to 10 attempts about a second
        /// apart, setting Target only if a matching view is available once the customer is there.
        /// The name must exist in the equipment settings, since First throws otherwise.
        /// </summary>
        private static IEnumerator<float> GoFindPreferredEquipment<T>(IRunner<T> runner,
            string preferredEquipmentName) {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            var equipmentUse = runner.Container.GetEntity<CustomerEquipmentUse>();
            var comicsBubbleEntity = runner.Container.GetEntity<ComicsBubbleEntity>();
            var physical = runner.Container.GetEntity<IPhysical>();
            var customerState = runner.Container.GetEntity<ICustomerStateEntity>();
            
            var gymEquipment = settingsService.GetGymEquipment().First(e => e.Name == preferredEquipmentName);
            // Skips the preference when using the machine would take stamina below zero, e.g.
            // stamina 3 with a change of -5 gives -2.
            if (customerState.Stamina.Value + gymEquipment.Usable.StaminaChange.Value < 0) {
                yield break;
            }
            
            for (var i = 0; i < 10; i++) {
                comicsBubbleEntity.ComicsBubble.ShowPreferredBubbleEquipment(gymEquipment);
                GymEquipmentView preferredGymEquipmentView = null;
                var allEquipmentViews = gym.AllEquipmentViews;
                var count = allEquipmentViews.Count();
                var firstPreferred = -1;
                // The scan keeps the last available matching view and remembers the first matching
                // view whether available or not.
                for (var e = 0; e < count ; e++) {
                    var equipment = allEquipmentViews.ElementAt(e);
                    if (equipment.Equipment.Name == preferredEquipmentName) {
                        if (equipment.IsAvailable) {
                            preferredGymEquipmentView = equipment;
                        }
                        if (firstPreferred == -1) {
                            firstPreferred = e;
                        }
                    }
                }
                // When every matching machine is busy, the customer still heads for the first one
                // and waits beside it.
                if (preferredGymEquipmentView == null && firstPreferred != -1) {
                    preferredGymEquipmentView = allEquipmentViews.ElementAt(firstPreferred);
                }
                if (preferredGymEquipmentView != null) {
                    var destination = preferredGymEquipmentView.transform.position;
                    // Walking only when more than 3 units away lets later attempts wait in place
                    // instead of pathing again each second.
                    if ((physical.Position - destination).magnitude > 3f) {
                        yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, destination, 2.5f)));
                    }
                    if (preferredGymEquipmentView.IsAvailable) {
                        equipmentUse.Target = preferredGymEquipmentView;
                        yield break;
                    }
                }
                yield return Timing.WaitForSeconds(1.0f);
            }
        }

        /// <summary>
        /// Picks an available machine whose name is not in the usage history, trying stamina types
        /// from the customer's maximum type down to Type0 and taking the first type with a match.
        /// Only within the maximum type are machines that would drive stamina below zero filtered
        /// out. Between tries it drains satisfaction and waits 0.5 to 1.25 seconds, and it returns
        /// with Target unset once satisfaction reaches zero or, on the first run, as soon as
        /// nothing is found while stamina is below maximum.
        /// </summary>
        public static IEnumerator<float> FindFreeGymEquipment<T>(IRunner<T> runner, bool firstRun = false) {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            
            var container = runner.Container;
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var physical = container.GetEntity<IPhysical>();
            var usageHistory = container.GetEntity<EquipmentUsageHistory>();

            var stamina = customerState.Stamina;
            var maxStamina = customerInitialSettings.MaxStamina;
            
            while (true) {
                // The query is lazy, so availability, history and current stamina are read afresh
                // each time a type is tried.
                var notInUseAndNotUsedAlready = gym.AllEquipmentViews.Where(e => e.IsAvailable).Where(e => !usageHistory.AlreadyUsed.Contains(e.Equipment.Name));
                
                for (var staminaType = maxStamina.Type; staminaType >= StaminaType.Type0; staminaType--) {
                    var equipment = notInUseAndNotUsedAlready.Where(e => e.GymEquipment.Usable.StaminaChange.Type == staminaType);
                    if (staminaType == maxStamina.Type) {
                        equipment = equipment.Where(e => stamina.Value + e.GymEquipment.Usable.StaminaChange.Value >= 0);
                    }
                    // Ranks by the stamina left after use, lowest first, then by use time, then by
                    // distance; with stamina 10 and changes of -4 and -8 the sums are 6 and 2, so
                    // the -8 machine wins.
                    var bestMatch = equipment
                        .OrderBy(e => e.GymEquipment.Usable.StaminaChange.Value + stamina.Value)
                        .ThenBy(e => e.GymEquipment.Usable.UseTime)
                        .ThenBy(e => (e.transform.position - physical.Transform.position).magnitude)
                        .FirstOrDefault();
    
                    if (bestMatch != null) {
                        equipmentUse.Target = bestMatch;
                        yield break;
                    }
                }

                // On the first run a partly tired customer does not wait for a machine but returns
                // empty, so the flow moves on to furniture.
                if (firstRun && customerState.Stamina.Value < maxStamina.Value) {
                    yield break;
                }
                
                if (TickDisatisfaction(runner, satisfaction, true)) break;

                yield return Timing.WaitForSeconds(Random.Range(0.5f, 1.25f));
            }
        }
        
        /// <summary>
        /// Shows the matching dissatisfaction bubble and lowers satisfaction by the runner's frame
        /// delta, not by the retry wait, returning true once it is at or below zero. With no
        /// satisfaction entity it returns false, so callers keep retrying.
        /// </summary>
        private static bool TickDisatisfaction<T>(IRunner<T> runner, CustomerSatisfaction satisfaction, bool noEquipment) {
            if (satisfaction == null) {
                return false;
            }
            
            if (noEquipment) {
                satisfaction.UnsatisfiedNoEquipment();
            } else {
                satisfaction.UnsatisfiedNoFurniture();
            }
            satisfaction.Satisfaction -= runner.DeltaTime;
            return satisfaction.Satisfaction <= 0;
        }
        
        /// <summary>
        /// Requires Target to be a GymEquipmentView. The stamina change is computed against the
        /// maximum before the timed use but applied only after it, while the battery animates a
        /// discharge of its magnitude.
        /// </summary>
        public static IEnumerator<float> UseGymEquipment<T>(IRunner<T> runner) {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var preferredEquipment = container.GetEntity<PreferredEquipment>();
            var comicsBubbleEntity = container.GetEntity<ComicsBubbleEntity>();
            var tasksEntity = container.GetEntity<CustomerTasksEntity>();
            
            equipmentUse.SpeedUp = false;
            var gymEquipment = ((GymEquipmentView)equipmentUse.Target).GymEquipment;
            var actualChange = customerState.Stamina.CalculateModify(gymEquipment.Usable.StaminaChange, customerInitialSettings.MaxStamina);
            var batteryController = customerState.GetBatteryController();
            batteryController.AnimateDischarge(Mathf.Abs(actualChange));
            yield return runner.WaitFor(runner.Run(UseEquipment(runner, gymEquipment.Usable.UseTime)));
            batteryController.StopAnimation();
            customerState.Stamina.Modify(actualChange, customerInitialSettings.MaxStamina);
            // Resetting the countdown to -1 makes the next UseEquipment start a fresh timer
            // instead of resuming this one.
            equipmentUse.UsageCountdown.Value = -1;
            equipmentUse.SpeedUp = false;
            if (tasksEntity != null) {
                tasksEntity.StaminaChange(actualChange);
            }
            // Using the preferred machine marks the preference met, so later rounds stop calling
            // GoFindPreferredEquipment.
            if (preferredEquipment != null && preferredEquipment.EquipmentName == equipmentUse.Target.Equipment.Name) {
                preferredEquipment.Satisfied = true;
                comicsBubbleEntity.ComicsBubble.ShowSatisfaction();
            }
            
            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            if (usageHistory != null) {
                var target = equipmentUse.Target;
                // Recording the name excludes every machine with that name, not just this view,
                // from later searches in the phase.
                usageHistory.AlreadyUsed.Add(target.Equipment.Name);
            }
        }

        /// <summary>
        /// Claims the target through StartUsing before walking, picks an entry point from the
        /// customer's position, then walks to it, snaps onto it and fires the straddle trigger on
        /// both the customer animator and the equipment.
        /// </summary>
        public static IEnumerator<float> StraddleEquipment<T>(IRunner<T> runner) {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var physical = container.GetEntity<IPhysical>();
            var entryPoint = equipmentUse.Target.GetEntryPoint(physical.Position);
            var customerAnimator = container.GetEntity<IAnimatorEntity>();
            var worldUI = container.GetEntity<WorldUIPositioner>();
            var customer = (ICustomer) runner.Owner;
            var usableEntity = equipmentUse.Target;
            
            usableEntity.StartUsing(customer);
            equipmentUse.IsUsingEquipment = true;
            
            worldUI.SetWorldUIOverEntity(usableEntity.GetFlyingTextPoint());
            
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, entryPoint.Transform.position, 0.6f)));

            customerAnimator.SetBool("Using", true);
            yield return Timing.WaitForOneFrame;
            var animationTrigger = equipmentUse.Target.Equipment.AnimationTrigger;
            // The trigger name joins the equipment's animation trigger, the word Straddle and the
            // entry point's name, so the animator needs a trigger for each equipment and entry
            // combination.
            var trigger = $"{animationTrigger}Straddle{entryPoint.Name}";

            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, entryPoint.Transform, 0.4f)));
            
            customerAnimator.SetTrigger(trigger);
            equipmentUse.Target.TriggerStraddle();
        }
        
        /// <summary>
        /// Plays the finish animation and waits for the animator to reach PreMachine_Idle before
        /// clearing Using and resetting the model, then releases the equipment. Setting Target to
        /// null also clears IsUsingEquipment through its setter and makes the calling loops search
        /// again.
        /// </summary>
        public static IEnumerator<float> UnstraddleEquipment<T>(IRunner<T> runner) {
            var container = runner.Container;
            var customer = (ICustomer) runner.Owner;
            var physical = container.GetEntity<IPhysical>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var customerAnimator = container.GetEntity<IAnimatorEntity>();
            var worldUI = container.GetEntity<WorldUIPositioner>();
            
            customerAnimator.SetTrigger("FinishUse");
            equipmentUse.Target.TriggerFinishUse();
            
            yield return runner.WaitFor(runner.Run(customerAnimator.WaitForState("PreMachine_Idle")));
            customerAnimator.SetBool("Using", false);
            customerAnimator.ResetModelPositionAfterAnimations(physical);
            
            yield return Timing.WaitForOneFrame;
            worldUI.ResetWorldUIPosition();
            
            equipmentUse.Target.FinishedUsing();
            equipmentUse.Target = null;
        }

        /// <summary>
        /// Counts down by the runner's frame delta once per frame until the countdown reaches zero
        /// or SpeedUp is set. A countdown that is not negative is resumed rather than restarted,
        /// which is why callers reset it to -1 afterwards. The speed-up button is enabled only
        /// while the remaining time is below the threshold for the target's stamina type.
        /// </summary>
        private static IEnumerator<float> UseEquipment<T>(IRunner<T> runner, float duration) {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            if (equipmentUse.UsageCountdown.Value < 0) {
                equipmentUse.UsageCountdown.Value = duration;
            }
            while (equipmentUse.UsageCountdown.Value > 0 && !equipmentUse.SpeedUp) {
                equipmentUse.UsageCountdown.Value -= runner.DeltaTime;
                equipmentUse.IsSpeedUpButtonEnabled.Value = equipmentUse.UsageCountdown.Value < equipmentUse.TimeLeftToSpeedUp;
                yield return Timing.WaitForOneFrame;
            }
            equipmentUse.IsSpeedUpButtonEnabled.Value = false;
            // Ending early through SpeedUp still counts as a completed use here.
            equipmentUse.Target.UsedEquipment();
        }
        
        /// <summary>
        /// Finds, walks to and uses one piece of furniture, searching again if it is taken during
        /// the walk. It returns early with Target unset only when satisfaction has dropped to zero
        /// or below, and a Target set beforehand skips the search.
        /// </summary>
        public static IEnumerator<float> FindAndUseFurniture<T>(IRunner<T> runner) {
            var container = runner.Container;
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            
            while (equipmentUse.Target == null) {
                yield return runner.WaitFor(runner.Run(FindFreeFurniture(runner)));
                if (satisfaction != null && satisfaction.Satisfaction <= 0) {
                    yield break;
                }
                Singleton<ServiceLocator>.Instance.GetService<IGymService>().Reception.FreeSpot(runner.Owner);
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, equipmentUse.Target.transform.position, 2f)));
                if (equipmentUse.Target != null && !equipmentUse.Target.IsAvailable) {
                    equipmentUse.Target = null;
                }
            }
            
            yield return runner.WaitFor(runner.Run(StraddleEquipment(runner)));
            yield return runner.WaitFor(runner.Run(UseFurniture(runner)));
            yield return runner.WaitFor(runner.Run(UnstraddleEquipment(runner)));
        }

        /// <summary>
        /// Polls every 0.5 to 1.25 seconds until GetBestFreeFurniture returns something, draining
        /// satisfaction between attempts and stopping without a target once it reaches zero.
        /// </summary>
        private static IEnumerator<float> FindFreeFurniture<T>(IRunner<T> runner) {
            var container = runner.Container;
            var satisfaction = container.GetEntity<CustomerSatisfaction>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            
            while (true) {
                var furniture = GetBestFreeFurniture(container);
                if (furniture) {
                    equipmentUse.Target = furniture;
                    yield break;
                }

                if (TickDisatisfaction(runner, satisfaction, false)) break;

                yield return Timing.WaitForSeconds(Random.Range(0.5f, 1.25f));
            }
        }

        /// <summary>
        /// Orders available furniture by stamina change, highest first, then use time, then squared
        /// distance, and returns the first match from three tiers in turn: the customer's maximum
        /// stamina type, one type higher, then any type at or below the maximum. It returns null
        /// when none apply, e.g. when only furniture two or more types above the maximum is free.
        /// </summary>
        private static FurnitureView GetBestFreeFurniture(EntityContainer container) {
            var gym = Singleton<ServiceLocator>.Instance.GetService<Gym>();
            
            var physical = container.GetEntity<IPhysical>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            
            var maxStamina = customerInitialSettings.MaxStamina;
            var orderedFurniture = gym.AllFurnitureViews
                .Where(f => f.IsAvailable)
                .OrderByDescending(e => e.Furniture.Usable.StaminaChange.Value)
                .ThenBy(e => e.Furniture.Usable.UseTime)
                .ThenBy(e => gym.SquareDistanceBetween(e.transform, physical.Transform));

            var bestMatchInMax = orderedFurniture.Where(f => f.Furniture.Usable.StaminaChange.Type == maxStamina.Type);
            var bestMatch = bestMatchInMax.FirstOrDefault();

            if (bestMatch) {
                return bestMatch;
            }
            
            // Type5 has no higher type, and at Type0 the last tier would only repeat the first.
            if (maxStamina.Type != StaminaType.Type5) {
                var oneHigherStaminaType = maxStamina.Type + 1;
                var bestMatchInOneHigher = orderedFurniture.Where(f => f.Furniture.Usable.StaminaChange.Type == oneHigherStaminaType);
                bestMatch = bestMatchInOneHigher.FirstOrDefault();
                if (bestMatch) {
                    return bestMatch;
                }
            }

            if (maxStamina.Type != StaminaType.Type0) {
                var bestMatchInEqualOrLower = orderedFurniture.Where(f => f.Furniture.Usable.StaminaChange.Type <= maxStamina.Type);
                bestMatch = bestMatchInEqualOrLower.FirstOrDefault();
                if (bestMatch) {
                    return bestMatch;
                }
            }

            return null;
        }

        /// <summary>
        /// Requires Target to be a FurnitureView. Recovers stamina over a timed use shortened by
        /// any barista contract, then rolls whether the furniture retains the customer for another
        /// round of CustomerFlow.
        /// </summary>
        public static IEnumerator<float> UseFurniture<T>(IRunner<T> runner) {
            var staff = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            var container = runner.Container;
            var customerState = container.GetEntity<ICustomerStateEntity>();
            var customerInitialSettings = container.GetEntity<ICustomerInitialSettings>();
            var equipmentUse = container.GetEntity<CustomerEquipmentUse>();
            var furnitureRetention = container.GetEntity<FurnitureRetention>();
            var tasksEntity = container.GetEntity<CustomerTasksEntity>();
            var maxStamina = customerInitialSettings.MaxStamina;
            
            equipmentUse.SpeedUp = false;
            var furniture = ((FurnitureView)equipmentUse.Target).Furniture;
            var useTime = furniture.Usable.UseTime;
            
            var contract = staff.GetContractFor(StaffType.Barista);
            if (contract != null) {
                // The contract value is a percentage cut: a 10 second use with a value of 20
                // becomes 10 - 10 * 20 / 100 = 8 seconds.
                useTime -= useTime * contract.Value / 100;
            }
            
            var staminaChange = new Stamina(furniture.Usable.StaminaChange);
            var actualChange = customerState.Stamina.CalculateModify(staminaChange, maxStamina);
            var batteryController = customerState.GetBatteryController();
            batteryController.AnimateRecharge(actualChange);
            yield return runner.WaitFor(runner.Run(UseEquipment(runner, useTime)));
            batteryController.StopAnimation();
            customerState.Stamina.Modify(actualChange, maxStamina);
            if (tasksEntity != null) {
                // The change is reported negated here, while UseGymEquipment reports it as is.
                tasksEntity.StaminaChange(-actualChange);
            }
            if (furnitureRetention != null) {
                var randomOdds = 0f;
                var retainChance = furniture.RetentionChance + randomOdds;
                // Random.Range with integer bounds yields 0 to 99, so a retention chance of 30
                // retains on 30 of the 100 values; 0 never retains and 100 or more always does.
                var retain = retainChance > Random.Range(0, 100);
                furnitureRetention.Retain = retain;
                if (retain) {
                    furnitureRetention.ConsequentialRetains += 1;
                    var flyingText = (FurnitureView)equipmentUse.Target;
                    flyingText.ShowRetentionIndication();
                    
                    var analytics = Singleton<ServiceLocator>.Instance.GetService<IAnalyticsService>();
                    analytics.TrackFurnitureRetention(equipmentUse.Target.Equipment.Name);
                }
            }
            equipmentUse.UsageCountdown.Value = -1;
            equipmentUse.SpeedUp = false;

            var usageHistory = container.GetEntity<EquipmentUsageHistory>();
            if (usageHistory != null) {
                var target = equipmentUse.Target;
                usageHistory.AlreadyUsed.Add(target.Equipment.Name);
            }
        }

        /// <summary>
        /// Waits frame by frame for the reception check-in position, then walks and snaps to it. It
        /// shows the preferred machine bubble and has any receptionist greet for 1.5 seconds, then
        /// moves the customer to the reception waiting spot assigned to it. A regular customer with
        /// pending commands leaves the routine at three points, skipping the rest of the check-in.
        /// </summary>
        public static IEnumerator<float> EnterGym<T>(IRunner<T> runner) {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var settingsService = Singleton<ServiceLocator>.Instance.GetService<ISettingsService>();
            
            var preferredEquipment = runner.Container.GetEntity<PreferredEquipment>();
            var comicsBubbleEntity = runner.Container.GetEntity<ComicsBubbleEntity>();
            
            var reception = gym.Reception;
            Transform checkinTrans = null;
            while (checkinTrans == null) {
                checkinTrans = reception.CheckinPos;
                if (checkinTrans == null) {
                    yield return Timing.WaitForOneFrame;
                    continue;
                }
                yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, checkinTrans.position, 0.6f)));
            }

            var regularCustomer = runner.Owner as RegularCustomer;
            if (regularCustomer != null && regularCustomer.Commands.Count > 0) {
                yield break;
            }

            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, checkinTrans, 0.4f)));
            
            var staffService = Singleton<ServiceLocator>.Instance.GetService<IStaffService>();
            var receptionist = staffService.GetStaffView<Receptionist>();

            if (preferredEquipment != null) {
                var gymEquipment = settingsService.GetGymEquipment().First(e => e.Name == preferredEquipment.EquipmentName);
                comicsBubbleEntity.ComicsBubble.ShowPreferredBubbleEquipment(gymEquipment);
            }

            if (receptionist != null) {
                receptionist.GreetCustomer();
            }
            
            yield return Timing.WaitForSeconds(1.5f);
            
            if (regularCustomer != null && regularCustomer.Commands.Count > 0) {
                yield break;
            }
            
            if (receptionist != null) {
                receptionist.StopGreet();
            }

            var waitingPos = reception.GetSpotToWait(runner.Owner);
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, waitingPos.position, 0.6f)));
            
            if (regularCustomer != null && regularCustomer.Commands.Count > 0) {
                yield break;
            }
            
            yield return runner.WaitFor(runner.Run(Behaviours.SnapToTransform(runner, waitingPos, 0.4f)));
        }

        /// <summary>
        /// Frees the waiting spot, returns to the check-in position, pauses a second and leaves the
        /// gym. It then despawns the owner through the visit director, as a regular or as a plain
        /// customer.
        /// </summary>
        public static IEnumerator<float> ExitGym<T>(IRunner<T> runner) {
            var gym = Singleton<ServiceLocator>.Instance.GetService<IGymService>();
            var checkoutPos = gym.Reception.CheckinPos.position;
            gym.Reception.FreeSpot(runner.Owner);
            yield return runner.WaitFor(runner.Run(Behaviours.GoTo(runner, checkoutPos, 0.6f)));
            yield return Timing.WaitForSeconds(1f);
            yield return runner.WaitFor(runner.Run(Behaviours.ExitGym(runner)));

            var visitDirector = Singleton<ServiceLocator>.Instance.GetService<VisitDirector>();
            var regular = runner.Owner as RegularCustomer;
            if (regular != null) {
                visitDirector.DespawnRegular(regular);
            } else {
                visitDirector.DespawnCustomer(runner.Owner as Customer);
            }
        }
    }
}
