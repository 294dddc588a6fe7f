using System;
using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using UnityEngine;

/// <summary>
/// Keeps one view per model object. A view is taken from a pool (or instantiated when the helper
/// has no pools) when the model adds an object, and killed when the model removes it.
/// </summary>
public class GameObjectHelper<TModel, TView> where TModel : class, IGameObject where TView : GameObjectView<TModel>
{
    private Dictionary<TModel, TView> views = new Dictionary<TModel, TView>();
    /// <summary>
    /// Killed views that play out their death before they are gone; they still follow
    /// UpdatePositions.
    /// </summary>
    private List<TView> dying = new List<TView>();
    private Func<TModel, TView> getPrefab;
    private SimplePoolManager pools;

    public IEnumerable<TView> Values
    {
        get { return views.Values.Concat(dying); }
    }

    public void Init(List<Action<TModel>> addedListener, List<Action<TModel>> removedListener, Func<TModel, TView> getPrefab)
    {
        this.getPrefab = getPrefab;
        addedListener.Add(Added);
        removedListener.Add(Removed);
    }

    /// <summary>
    /// Pools the prefabs, poolCounts[i] clones of prefabs[i].
    /// </summary>
    public void Init(List<Action<TModel>> addedListener, List<Action<TModel>> removedListener, Func<TModel, TView> getPrefab, int poolSize, List<TView> prefabs, List<int> poolCounts)
    {
        pools = new SimplePoolManager();
        for (int i = 0; i < prefabs.Count; i++)
        {
            pools.AddPool(prefabs[i], poolCounts[i]);
        }
        Init(addedListener, removedListener, getPrefab);
    }

    public TView GetViewObject(TModel model)
    {
        TView view;
        views.TryGetValue(model, out view);
        return view;
    }

    public void UpdatePositions()
    {
        dying.RemoveAll(view => view == null || !view.gameObject.active);
        foreach (var view in Values)
        {
            view.UpdateFromModel();
        }
    }

    public void Update()
    {
        foreach (var view in views.Values)
        {
            view.FixedStep();
        }
    }

    /// <summary>
    /// A pooled view is initialised here; an instantiated one runs Init from its own Start. An
    /// empty pool leaves the object without a view.
    /// </summary>
    private void Added(TModel model)
    {
        var prefab = getPrefab(model);
        TView view;
        if (pools == null)
        {
            view = (TView)UnityEngine.Object.Instantiate(prefab, model.Position.ToVector3Pos(), Quaternion.identity);
            view.gameWorld = GameWorldView.GameWorldStatic;
        }
        else
        {
            view = (TView)pools.Take(prefab);
            if (view == null)
            {
                return;
            }
        }
        view.Model = model;
        views[model] = view;
        if (pools != null)
        {
            view.Init();
        }
    }

    private void Removed(TModel model)
    {
        var view = GetViewObject(model);
        if (view == null)
        {
            return;
        }
        // The view stays among the values while Kill runs; a view that went straight back to its
        // pool leaves them.
        views.Remove(model);
        dying.Add(view);
        view.Kill();
        if (!view.gameObject.active)
        {
            dying.Remove(view);
        }
    }
}
