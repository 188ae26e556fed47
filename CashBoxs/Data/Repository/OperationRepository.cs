/*
 * Stores and reads cash-box operations through the shared EF Core context, and keeps the related
 * running totals in step when operations are created. Reads limit most results to the current
 * campaign, and the filtered list supports sorting by a property name and optional paging.
 * Creation gives each operation and movement the next number for its cash box, shifts the cash box
 * balance by each movement, and for single creates adjusts the third party's balance. Every change
 * is applied to tracked entities and written in one SaveChanges call per method.
 */
using Microsoft.EntityFrameworkCore;
using OilMill_CashBox_Backend.CashBoxs.Data.Context;
using OilMill_CashBox_Backend.CashBoxs.Domain.Filters;
using OilMill_CashBox_Backend.CashBoxs.Domain.Interfaces;
using OilMill_CashBox_Backend.CashBoxs.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OilMill_CashBox_Backend.CashBoxs.Data.Repository
{
    public class OperationRepository : IOperationRepository
    {
        private readonly CashBoxsContext _ctx;
        public OperationRepository(CashBoxsContext ctx)
        {
            _ctx = ctx;
        }

        /// <summary>
        /// Builds the filter as a database query up to AsEnumerable, so count, sorting and paging
        /// then run in memory on the loaded rows; count is taken before paging, so it reports all
        /// matches, not just one page.
        /// </summary>
        public IEnumerable<Operation> GetAll(OperationFilter filter, out int count)
        {
            var result = _ctx.Operations
                .Where(op =>
                    (!filter.CashBoxId.HasValue || op.CashBoxId == filter.CashBoxId.Value) &&
                    op.CampaignId.HasValue && op.Campaign.IsCurrent &&
                    (!filter.ThirdPartyId.HasValue || op.ThirdPartyId == filter.ThirdPartyId.Value) &&
                    (!filter.OperationTypeId.HasValue || op.OperationTypeId == filter.OperationTypeId.Value) && 
                    (string.IsNullOrEmpty(filter.WeighingTicketNumber) || op.WeighingTicketNumber == filter.WeighingTicketNumber) && 
                    (!filter.OperationDateFrom.HasValue || op.Date.AddMinutes(-filter.TimezoneOffset).Date >= filter.OperationDateFrom.Value.Date) &&
                    (!filter.OperationDateTo.HasValue || op.Date.AddMinutes(-filter.TimezoneOffset).Date <= filter.OperationDateTo.Value.Date)
                )
                .Include(op => op.OperationType)
                .AsEnumerable();

            count = result.Count();

            // Any value other than "asc" sorts descending; SortColumn must name a public property
            // of Operation exactly, or reflection returns null and GetValue throws.
            if (filter.SortDirection == "asc")
                result = result.OrderBy(x => GetPropertyValue(x, filter.SortColumn));
            else
                result = result.OrderByDescending(x => GetPropertyValue(x, filter.SortColumn));
            

            // Page is 1-based: page 3 with size 10 skips 20 rows and takes 10.
            if (filter.WithPagination == 1)
                result = result.Skip((filter.Page - 1) * filter.PageSize).Take(filter.PageSize);

            return result;
        }

        public Operation GetById(int id)
        {
            return _ctx.Operations
                .Where(op => op.Id == id)
                .Include(o => o.Movements)
                .Include(o => o.OperationType)
                .Include(o => o.CashBox)
                .Include(o => o.ThirdParty)
                .FirstOrDefault();
        }

        public IEnumerable<Operation> GetByThirdPartyId(int thirdPartyId)
        {
            // Returns a deferred query, so it runs each time the result is enumerated.
            return _ctx.Operations.Where(op => op.ThirdPartyId == thirdPartyId && op.CampaignId.HasValue && op.Campaign.IsCurrent);
        }

        /// <summary>
        /// Numbers and links the operation, moves the cash box balance by its movements, updates
        /// the third party's balance, then saves everything together and reloads the row with its
        /// third party.
        /// </summary>
        public Operation Create(Operation operation)
        {
            operation.Number = getOperationNewNumber(operation.CashBoxId);
            var currentCampaign = _ctx.Campaigns.FirstOrDefault(c => c.IsCurrent);
            operation.CampaignId = currentCampaign?.Id;

            //Saving oeration
            _ctx.Operations.Add(operation);

            //Getting new movement numbers
            var newMovementNumber = getMovementNewNumber(operation.CashBoxId);
            
            //Saving movements
            if (operation.Movements != null )
            {
                var cashBox = _ctx.CashBoxs.Find(operation.CashBoxId);
                foreach (var movement in operation.Movements)
                {
                    // Movements get consecutive numbers, e.g. starting at 7, three movements
                    // become 7, 8, 9.
                    movement.Number = newMovementNumber;
                    movement.CampaignId = currentCampaign?.Id;
                    cashBox.CashBalance += movement.IncomingAmount;
                    cashBox.CashBalance -= movement.OutcomingAmount;
                    newMovementNumber++;
                }
                    
            }

            //chnaging third party balance
            var operationType = _ctx.OperationTypes.Find(operation.OperationTypeId);
            var thirdParty = _ctx.ThirdPartys.Find(operation.ThirdPartyId);
            if (thirdParty != null)
            {
                // This payment mode always adds the amount, whatever the operation type says;
                // otherwise the type decides whether the balance changes and in which direction.
                if(operation.PaymentMode == PaymentMode.AvancementOnCharges)
                {
                    thirdParty.Balance += operation.Amount;
                }
                else if (operationType.WithBalanceUpdate)
                {
                    if (operationType.IsCashing)
                    {
                        thirdParty.Balance += operation.Amount;
                    }
                    else
                    {
                        thirdParty.Balance -= operation.Amount;
                    }
                }
                
                // Records the third party's balance as it stands after this operation.
                operation.ThirPartyBalance = thirdParty.Balance;
            }


            _ctx.SaveChanges();

            return _ctx.Operations.Where(op => op.Id == operation.Id).Include(op => op.ThirdParty).FirstOrDefault();
        }

        /// <summary>
        /// Changes no balances; it only numbers the operation, links the campaign and type, and
        /// saves.
        /// </summary>
        public Operation CreateWithholdingTaxOperation(Operation operation)
        {
            operation.Number = getOperationNewNumber(operation.CashBoxId);
            var currentCampaign = _ctx.Campaigns.FirstOrDefault(c => c.IsCurrent);
            operation.CampaignId = currentCampaign?.Id;

            //operation type
            OperationType operationType = _ctx.OperationTypes.FirstOrDefault(ot => ot.IsWithholdingTax == true);

            if(operationType == null)
            {
                // With no withholding-tax type stored, a new one is attached through the
                // navigation property, so SaveChanges inserts it along with the operation.
                operationType = new OperationType
                {
                    IsWithholdingTax = true,
                    withOperation = true,
                    Label = "Retenue à la source",
                    IsCashing = false,
                    WithOliveSupplier = true
                };

                operation.OperationType = operationType;
                operation.OperationTypeId = operationType.Id;
            }
            else
            {
                operation.OperationTypeId = operationType.Id;
            }

            //Saving oeration
            _ctx.Operations.Add(operation);

            _ctx.SaveChanges();

            return _ctx.Operations.Where(op => op.Id == operation.Id).Include(op => op.ThirdParty).FirstOrDefault();
        }

        /// <summary>
        /// Expects a non-empty array: the first operation supplies the cash box and third party
        /// used for every entry.
        /// </summary>
        public IEnumerable<Operation> CreateManyForOlivePurchase(Operation[] operations)
        {
            var cashBox = _ctx.CashBoxs.Find(operations[0].CashBoxId);
            int newOperationnumber = getOperationNewNumber(cashBox.Id);
            int newMovementNumber = getMovementNewNumber(cashBox.Id);
            var currentCampaign = _ctx.Campaigns.FirstOrDefault(c => c.IsCurrent);

            foreach (var operation in operations)
            {
                // Each operation takes the next operation number and its movements continue one
                // shared movement sequence across the whole batch.
                operation.Number = newOperationnumber;
                operation.CampaignId = currentCampaign?.Id;
                operation.ThirPartyBalance = 0;

                _ctx.Operations.Add(operation);
                if (operation.Movements != null)
                {
                    foreach (var movement in operation.Movements)
                    {
                        movement.Number = newMovementNumber;
                        movement.CampaignId = currentCampaign?.Id;
                        cashBox.CashBalance += movement.IncomingAmount;
                        cashBox.CashBalance -= movement.OutcomingAmount;
                        newMovementNumber++;
                    }
                }
                newOperationnumber++;
            }

            var thirdParty = _ctx.ThirdPartys.Find(operations[0].ThirdPartyId);

            // The batch settles the third party: the balance is set to zero, matching the zero
            // snapshot stored on each operation.
            thirdParty.Balance = 0;

            _ctx.SaveChanges();

            return operations;
        }

        public Operation Update(Operation operation)
        {
            // Update marks every property as modified, so all columns are written from the given
            // object.
            _ctx.Attach(operation);
            _ctx.Operations.Update(operation);
            _ctx.SaveChanges();

            return operation;
        }

        public bool Delete(int id)
        {
            var found = _ctx.Operations.Find(id);
            if (found == null)
                return false;

            _ctx.Operations.Remove(found);
            _ctx.SaveChanges();

            return true;
        }

        /// <summary>
        /// Returns one more than the highest operation number for this cash box in the current
        /// campaign; if Max throws, such as on no matching rows, the result stays 1.
        /// </summary>
        public int getOperationNewNumber(int cashBoxId)
        {
            int newnumber = 1;

            try
            {
                newnumber = _ctx.Operations.AsNoTracking().Where(op => op.CashBoxId == cashBoxId && op.CampaignId.HasValue && op.Campaign.IsCurrent).Select(op => op.Number).Max() + 1;
            }
            catch (Exception)
            {

            }

            return newnumber;
        }

        /// <summary>
        /// Same rule as for operation numbers, applied to movements of the cash box.
        /// </summary>
        public int getMovementNewNumber(int cashBoxId)
        {
            int number = 1;

            try
            {
                number = _ctx.Movements.AsNoTracking().Where(mv => mv.CashBoxId == cashBoxId && mv.CampaignId.HasValue && mv.Campaign.IsCurrent).Select(m => m.Number).Max() + 1;
            }
            catch (Exception)
            {

            }

            return number;
        }

        private static object GetPropertyValue(object obj, string property)
        {
            // GetProperty matches the name case-sensitively among public properties.
            return obj.GetType().GetProperty(property).GetValue(obj, null);
        }
    }
}
