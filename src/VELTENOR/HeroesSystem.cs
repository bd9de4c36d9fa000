/*
 * Stores every hero's components as parallel arrays, one store per component, where a given index
 * names the same hero in each store. HeroesSystem creates, removes and reads heroes by touching
 * all stores in one call each, first completing the shared job dependency so no scheduled job
 * works on the arrays while they change. GetDataArraysUnsafe hands the stores to other systems
 * through HeroArrayData, which exposes them through the zombie-target and damage-receiver
 * interfaces. It skips the completion step, so callers must see to it.
 */
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Jobs;

namespace VELTENOR
{
    namespace Entities
    {
        public struct HeroArrayData : IZombiesTargetsArrayData, IDamageReceiverArrayData
        {
            /// <summary>
            /// Written again by each GetDataArray call in GetDataArraysUnsafe; because CreateEntity
            /// adds one element to every store, the value that remains is the hero count from the
            /// heroes store.
            /// </summary>
            public int count;
            public NativeArray<Vector2> positions;
            public NativeArray<Vector2> headings;
            public NativeArray<float> speeds;
            public NativeArray<float> radiuses;
            public NativeArray<CollisionLayer> collisionsLayers;
            public NativeArray<ZombieTargetPriority> priorities;
            public NativeArray<int> hashes;
            public NativeArray<DamageData> damageDatas;
            public NativeArray<InputData> inputDatas;
            /// <summary>
            /// Set to the system's own transforms field rather than filled by a GetDataArray call.
            /// </summary>
            public TransformAccessArray transforms;
            /// <summary>
            /// Managed array that the update systems read for per-hero logic such as PlayerIndex.
            /// </summary>
            public HeroController[] heroes;

            public int Count { get { return count; } }
            public NativeArray<Vector2> Positions { get { return positions; } }
            public NativeArray<Vector2> Headings { get { return headings; } }
            public NativeArray<float> Speeds { get { return speeds; } }
            public NativeArray<float> Radiuses { get { return radiuses; } }
            public NativeArray<CollisionLayer> CollisionsLayers { get { return collisionsLayers; } }
            public NativeArray<ZombieTargetPriority> Priorities { get { return priorities; } }
            public NativeArray<int> Hashes { get { return hashes; } }
            public NativeArray<DamageData> DamageDatas { get { return damageDatas; } }
            
        }

        public sealed class HeroesSystem : DataSystemBase<HeroEntityData, HeroArrayData>
        {
            private ComponentDataArray<Vector2> positions;
            private ComponentDataArray<Vector2> headings;
            private ComponentDataArray<float> speeds;
            private ComponentDataArray<float> radiuses;
            private ComponentDataArray<CollisionLayer> collisionsLayers;
            private ComponentDataArray<ZombieTargetPriority> priorities;
            private ComponentDataArray<int> hashes;
            private ComponentDataArray<DamageData> damageDatas;
            private ComponentDataArray<InputData> inputDatas;
            private TransformAccessArray transforms;
            private ComponentArray<HeroController> heroes;
            private EntityArray entities;

            /// <summary>
            /// Allocates all twelve stores with the same capacity; they must exist before any
            /// entity is created, and OnDestroyManager frees each of them.
            /// </summary>
            public override void OnCreateManager(int capacitys)
            {
                positions = new ComponentDataArray<Vector2>(capacitys);
                headings = new ComponentDataArray<Vector2>(capacitys);
                speeds = new ComponentDataArray<float>(capacitys);
                radiuses = new ComponentDataArray<float>(capacitys);
                collisionsLayers = new ComponentDataArray<CollisionLayer>(capacitys);
                priorities = new ComponentDataArray<ZombieTargetPriority>(capacitys);
                hashes = new ComponentDataArray<int>(capacitys);
                damageDatas = new ComponentDataArray<DamageData>(capacitys);
                inputDatas = new ComponentDataArray<InputData>(capacitys);
                transforms = new TransformAccessArray(capacitys);
                heroes = new ComponentArray<HeroController>(capacitys);
                entities = new EntityArray(capacitys);
            }

            public override void OnDestroyManager()
            {
                positions.Dispose();
                headings.Dispose();
                speeds.Dispose();
                radiuses.Dispose();
                collisionsLayers.Dispose();
                priorities.Dispose();
                hashes.Dispose();
                damageDatas.Dispose();
                inputDatas.Dispose();
                transforms.Dispose();
                heroes.Dispose();
                entities.Dispose();
            }

            public override void CreateEntity(Entity entity, ref HeroEntityData data)
            {
                // Completing the dependency first keeps scheduled jobs from reading the arrays
                // while one element is appended to each store. Every store must receive its
                // element in this one call, or the shared index would point at different heroes in
                // different stores.
                dependency.Complete();
                entities.CreateEntity(entity);
                positions.CreateData(ref data.position);
                headings.CreateData(ref data.heading);
                speeds.CreateData(ref data.speed);
                radiuses.CreateData(ref data.radius);
                collisionsLayers.CreateData(ref data.collisionLayer);
                priorities.CreateData(ref data.priority);
                hashes.CreateData(ref data.hash);
                damageDatas.CreateData(ref data.damageData);
                inputDatas.CreateData(ref data.inputData);
                transforms.Add(data.transform);
                heroes.CreateData(data.hero);
            }

            public override void DestroyEntity(Entity entity)
            {
                dependency.Complete();
                // The entity's id serves as the index into every store. RemoveAtSwapBack moves the
                // last transform into the freed slot, so for the index to keep naming one hero
                // everywhere, each DestroyData call has to reorder its store the same way.
                int index = entity.id;
                entities.DestroyEntity(entity);
                positions.DestroyData(index);
                headings.DestroyData(index);
                speeds.DestroyData(index);
                radiuses.DestroyData(index);
                collisionsLayers.DestroyData(index);
                priorities.DestroyData(index);
                hashes.DestroyData(index);
                damageDatas.DestroyData(index);
                inputDatas.DestroyData(index);
                transforms.RemoveAtSwapBack(index);
                heroes.DestroyData(index);
            }

            public override bool HasEntity(Entity entity)
            {
                // Only the entity list is consulted, so unlike the calls around it this does not
                // wait on the job dependency.
                return entities.HasEntity(entity);
            }

            public override void GetEntityData(Entity entity, out HeroEntityData data)
            {
                // Waits on running jobs so the values copied out are not mid-write; every field of
                // data is filled from the slot at entity.id.
                dependency.Complete();
                int index = entity.id;
                positions.GetData(index, out data.position);
                headings.GetData(index, out data.heading);
                speeds.GetData(index, out data.speed);
                radiuses.GetData(index, out data.radius);
                collisionsLayers.GetData(index, out data.collisionLayer);
                priorities.GetData(index, out data.priority);
                hashes.GetData(index, out data.hash);
                damageDatas.GetData(index, out data.damageData);
                inputDatas.GetData(index, out data.inputData);
                data.transform = transforms[index];
                heroes.GetData(index, out data.hero);
            }

            public override void GetDataArraysUnsafe(out HeroArrayData dataArray)
            {
                // No dependency.Complete here, unlike the other accessors, so any job still
                // scheduled on these stores has to be completed by the caller before the arrays
                // are read or written.
                positions.GetDataArray(out dataArray.positions, out dataArray.count);
                headings.GetDataArray(out dataArray.headings, out dataArray.count);
                speeds.GetDataArray(out dataArray.speeds, out dataArray.count);
                radiuses.GetDataArray(out dataArray.radiuses, out dataArray.count);
                collisionsLayers.GetDataArray(out dataArray.collisionsLayers, out dataArray.count);
                priorities.GetDataArray(out dataArray.priorities, out dataArray.count);
                hashes.GetDataArray(out dataArray.hashes, out dataArray.count);
                damageDatas.GetDataArray(out dataArray.damageDatas, out dataArray.count);
                inputDatas.GetDataArray(out dataArray.inputDatas, out dataArray.count);
                dataArray.transforms = transforms;
                heroes.GetDataArray(out dataArray.heroes, out dataArray.count);
            }
        }
    }
}
