/*
 * Prices a tower in one resource and refunds it: the full cost before the first active level
 * starts, half once it has started, e.g. cost 10 refunds 10 or 5.
 */
using UnityEngine;

public class TowerCost : MonoBehaviour
{	
	public float cost = 10f;
    public float refundModifier;

    public Resource resource;
    public TowerCost prototypeCost;

    public float RefundAmount
    {
        get 
        {
            if(
                Level.activeLevels != null &&
                !Level.activeLevels[0].isStarted)
            {
                return cost;
            } 
            
            return cost * 0.5f;
        }
    }
    
    public bool CanPurchase
    {
        get
        {
            return resource.Available(cost);
        }
    }

    public void Purchase()
    {
        resource.Quantity -= cost;
    }

    public void Refund()
    {
        resource.Quantity += RefundAmount;

        if(
            Level.activeLevels != null &&
            !Level.activeLevels[0].isStarted && 
            prototypeCost != null)
        {
            // A refund before the start also divides the linked prototype's price by the per-tower
            // increase, e.g. 15 becomes 10 with a factor of 1.5.
            prototypeCost.cost /= DiffusionCellFunctionLibrary.costIncreasePerTower;
        }
    }
}
