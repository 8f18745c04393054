/*
 * Keeps the board of grid cells and the item boxes placed on them, with each cell's occupy flag
 * matching the boxes. InIt must run first: it numbers the cells, loads the box prefab and
 * subscribes to the placement, upgrade, removal and new-entity notifications. Refresh then
 * rebuilds the boxes from the saved entity list. Each handler moves, creates or destroys a box and
 * updates the occupy flags of the cells involved.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CatGame
{
    //格子管理器
    public class GridMgr
    {
        /// <summary>
        /// Cells are looked up with Find on gridId, which relies on the ids set in InIt.
        /// </summary>
        private List<Grid> gridsList = new List<Grid>();
        private List<ItemBox> ItemBoxList = new List<ItemBox>();
        private ItemBox itemBox;
        //格子初始化
        public void InIt(Transform grid)
        {
            // Ids follow the child order returned by GetComponentsInChildren, so reordering cells
            // in the hierarchy changes which saved gridId maps to which cell.
            Grid[] Middlegrid = grid.GetComponentsInChildren<Grid>();
            for (int i = 0; i < Middlegrid.Length; i++)
            {
                Middlegrid[i].gridId = i;
                Middlegrid[i].occupy = false;
                gridsList.Add(Middlegrid[i]);
            }
            itemBox = Resources.Load<ItemBox>("itme");
            MessageDispacher.Instance.AddNotification(FortuneEvent.placement, Placement);
            MessageDispacher.Instance.AddNotification(FortuneEvent.Upgrade, Upgrade);
            MessageDispacher.Instance.AddNotification(FortuneEvent.container, ItemBoxContainer);
            MessageDispacher.Instance.AddNotification(FortuneEvent.addNewEntity, AddNewEntity);
            MessageDispacher.Instance.AddNotification(FortuneEvent.removeItemBox, RemoveItemBox);
        }
        /// <summary>
        /// 移除itembox
        /// </summary>
        /// <param name="notify"></param>
        private void RemoveItemBox(Notification notify)
        {
            ItemBox removeItem = notify.GetItem("removeItem") as ItemBox;
            ItemBoxList.Remove(removeItem);
            // Frees the cell recorded on the entity before the box object is destroyed.
            gridsList.Find(p => p.gridId == removeItem.entity.gridId).occupy = false;
            GameObject.Destroy(removeItem.gameObject);
        }
        /// <summary>
        /// 添加新Itembox
        /// </summary>
        /// <param name="notify"></param>
        private void AddNewEntity(Notification notify)
        {
            Entity newEntity = notify.GetItem("newEntity") as Entity;
            // Takes the first free cell in id order; with every cell occupied, Find returns null
            // and the next line throws.
            Grid grid = gridsList.Find(p => !p.occupy);
            newEntity.gridId = grid.gridId;
            grid.occupy = true;
            SetGrid(newEntity);
        }

        private void ItemBoxContainer(Notification notify)
        {
            ItemBox DestroyItem = notify.GetItem("dragItem") as ItemBox;
            gridsList.Find(p => p.gridId == DestroyItem.entity.gridId).occupy = false;

            ItemBoxList.Remove(DestroyItem);
            GameObject.Destroy(DestroyItem.gameObject);
        }
        //合成
        private void Upgrade(Notification notify)
        {
            Entity newEntity = notify.GetItem("newEntity") as Entity;
            // The upgraded entity is placed at its own gridId, and SetGrid marks that cell
            // occupied.
            SetGrid(newEntity);
            if (notify.GetInt("exhibitionCatChange") == 1) { MainPanel.catObj.SetCatImage(); };//替换猫
        }
        //放置物品  过来的是能孵化的物品，格子可能符合多种情况
        //1.格子是正确的 拼图没有占用
        //2.格子是错误的 拼图占用中  则拼图返回上一个位置
        //3.格子是空的  拼图移动 
        private void Placement(Notification notify)
        {
            ItemBox dragItem = notify.GetItem("dragItem") as ItemBox;
            Grid grid = notify.GetItem("grid") as Grid;
            //格子被占用返回原来的位置
            if (grid.occupy)
            {
                // Dropping a box back onto its own cell also lands here, because that cell is
                // still marked occupied.
                dragItem.ReturnToTheOrigin();
                return;
            }
            //格子没有占用  物体移动到新格子
            gridsList.Find(p => p.gridId == dragItem.entity.gridId).occupy = false;
            dragItem.transform.SetParent(grid.transform);
            dragItem.transform.localPosition = Vector3.zero;
            // gridId is changed only after the old cell has been freed by id. gridIdChange then
            // passes the entity with its new cell to listeners.
            dragItem.entity.gridId = grid.gridId;
            grid.occupy = true;

            //放置的信息
            Notification notification = new Notification(FortuneEvent.gridIdChange);
            notification.SetItem("entity", dragItem.entity);
            notification.Send();

        }
        /// <summary>
        /// Creates a box for the entity at the cell whose id matches entity.gridId, marks that cell
        /// occupied and tracks the box; the entity's gridId must name an existing cell.
        /// </summary>
        private  ItemBox SetGrid(Entity newEntity)
        {
            //孵化出新对象
            ItemBox newobj  = Object.Instantiate(itemBox);
            Grid grid = gridsList.Find(p => p.gridId == newEntity.gridId);
            newobj.transform.SetParent(grid.transform);
            newobj.Init(newEntity);
            grid.occupy = true;
            ItemBoxList.Add(newobj);
            return newobj;
        }
        //保留上次游戏结果
        public void Refresh()
        {
            // Rebuilds one box per saved entity at its saved cell; nothing is cleared first, so
            // running it twice creates duplicate boxes.
            for (int i = 0; i < Game.instance.dataService.playerData.entityList.Count; i++)
            {
                SetGrid(Game.instance.dataService.playerData.entityList[i]);
            }
        }

    }
}
