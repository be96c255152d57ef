/*
 * Writes imported records into the company database. The caller passes a one-character table code,
 * a list of header fields and an optional list of detail rows to InsertRecord, which sends them to
 * the method for that table. Each of those methods creates its own context from the factory and
 * copies header fields into entity properties by fixed position. Numbers and dates are converted
 * with the string extensions. Detail rows are numbered by their position, and everything is saved
 * in one call. Zip codes are updated in place when they already exist. The other tables always add
 * new rows, and a setup import also runs SQL that adds any missing bank ledger accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Core.Configuration.Database;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Ledgers;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Core.Lib.Database
{
    public class SevenFourtyTwoService
    {
        /// <summary>
        /// The only state the service keeps; no context is held between calls, so each record is
        /// written through a context made just for it.
        /// </summary>
        private ICompanyDbContextFactory companyDbFactory;

        public SevenFourtyTwoService(ICompanyDbContextFactory companyDbFactory)
        {
            this.companyDbFactory = companyDbFactory;
        }

        /// <summary>
        /// The header layout must match the positions that the chosen method reads. A shorter list
        /// throws ArgumentOutOfRangeException before anything is saved. Details are used only by
        /// the employee, paycheck and payroll-category codes, and may be null.
        /// </summary>
        public async Task InsertRecord(
            string table,
            List<string> header,
            List<string[]> details
        )
        {
            // A code not listed here matches no case, so the record is skipped without an error.
            switch (table)
            {
                case "#":
                    await InsertSetup(header);
                    break;
                case "E":
                    await InsertEmployee(header, details);
                    break;
                case "F":
                    await InsertEmployer(header);
                    break;
                case "P":
                    await InsertPaycheck(header, details);
                    break;
                case "K":
                    await InsertPayrollCategory(header, details);
                    break;
                case "Z":
                    await UpsertZipCode(header);
                    break;
            }
        }

        /// <summary>
        /// Reads header positions 0–5 and five values from each detail row. Blank numbers become 0
        /// and blank dates become null; text that cannot be converted throws before anything is
        /// added.
        /// </summary>
        async Task InsertPaycheck(
            List<string> header,
            List<string[]> details
        )
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();
            Paycheck paycheck = new Paycheck()
            {
                Id = header[0].ToInt64(),
                PeriodEndingDate = header[1].ToDate(),
                Date = header[2].ToDate(),
                Type1 = header[3],
                EmployeeId = header[4],
                CheckAmount = header[5].ToDecimal()
            };
            context.Paycheck.Add(paycheck);

            if (details != null)
            {
                // LineNum is the zero-based position in the details list, so the second row gets
                // LineNum 1, whatever its own Id.
                for (var i = 0; i < details.Count; i++)
                {
                    PaycheckDetail paycheckDetail = new PaycheckDetail
                    {
                        Id = details[i][0].ToInt64(),
                        LineNum = i,
                        PayrollCategoryId = details[i][1],
                        HoursUnitsWage = details[i][2].ToDecimal(),
                        Rate = details[i][3].ToDecimal(),
                        Amount = details[i][4].ToDecimal()
                    };
                    context.PaycheckDetail.Add(paycheckDetail);
                }
            }
            // A single save commits the paycheck and all its detail rows together. For a
            // relational provider, EF Core wraps this save in one transaction.
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Copies header positions 0–73 (74 fields) as text with no conversion, so blank fields are
        /// stored as they arrive and no FormatException can occur here.
        /// </summary>
        async Task InsertEmployer(List<string> header)
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();
            EmployerFile entity = new EmployerFile()
            {
                Id = header[0],
                RegularHours = header[1],
                Overtime = header[2],
                Vacation = header[3],
                Holiday = header[4],
                Other1 = header[5],
                Other2 = header[6],
                Other3 = header[7],
                BonusCommissions = header[8],
                Fed = header[9],
                Fica = header[10],
                State = header[11],
                OtherState = header[12],
                Local = header[13],
                Medicare = header[14],
                Other4 = header[15],
                Deduction1 = header[16],
                Deduction2 = header[17],
                Deduction3 = header[18],
                Deduction4 = header[19],
                Deduction5 = header[20],
                Deduction6 = header[21],
                Deduction7 = header[22],
                Tips = header[23],
                Insurance = header[24],
                Privilege = header[25],
                Other5 = header[26],
                NewPageWhenPrintingDepLabor = header[27],
                AutoFedDepositCheck = header[28],
                CheckOrStub = header[29],
                FedId = header[30],
                StateUnemployment = header[31],
                FicaRate = header[32],
                FicaLimit = header[33],
                FutaRate = header[34],
                FutaLimit = header[35],
                SutaRate = header[36],
                SutaLimit = header[37],
                MedicareRate = header[38],
                MedicareLimit = header[39],
                OtherEmployerTax1 = header[40],
                OtherEmployerLimit1 = header[41],
                OtherEmployerTax2 = header[42],
                OtherEmployerLimit2 = header[43],
                EmployerFicaId = header[44],
                EmployerMedicareId = header[45],
                EmployerFedUnemploymentId = header[46],
                EmployerStateUnemploymentId = header[47],
                EmployerOtherTaxId1 = header[48],
                EmployerOtherTaxId2 = header[49],
                Spare0 = header[50],
                VacationCreditPayrollCategoryId = header[51],
                DirectDepositBankName = header[52],
                DirectDepositBankNumber = header[53],
                DirectDepositAccountNumber = header[54],
                EmployerName = header[55],
                Spare1 = header[56],
                Spare2 = header[57],
                Spare3 = header[58],
                Spare4 = header[59],
                FedWhFieldsNotTaxable = header[60],
                FicaWhFieldsNotTaxable = header[61],
                StateWhFieldsNotTaxable = header[62],
                OutOfStateWhFieldsNotTaxable = header[63],
                LocalWhFieldsNotTaxable = header[64],
                MedicareWhFieldsNotTaxable = header[65],
                OtherWhFieldsNotTaxable1 = header[66],
                EmployerFicaFieldsNotTaxable = header[67],
                EmployerMedicareFieldsNotTaxable = header[68],
                EmployerFedUnemploymentFieldsNotTaxable = header[69],
                EmployerStateUnemploymentSuiFieldsNotTaxable = header[70],
                EmployerOtherTaxFieldsNotTaxable1 = header[71],
                EmployerOtherTaxFieldsNotTaxable2 = header[72],
                EmployerStateId = header[73]
            };
            context.EmployerFile.Add(entity);
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Reads header positions 0–79 (80 fields). Blank numeric fields become 0, and blank dates,
        /// such as an empty TerminationDate, become null. A malformed date or number throws before
        /// the employee is added, so nothing is saved for that record.
        /// </summary>
        async Task InsertEmployee(List<string> header, List<string[]> details)
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();

            Employee employee = new Employee()
            {
                Id = header[0],
                Name = header[1],
                Attention = header[2],
                StreetAddress = header[3],
                ZipCodeId = header[4],
                ZipExt = header[5],
                Email = header[6],
                Phone = header[7],
                Ss = header[8],
                MaritalStatus = header[9],
                PayFrequency = header[10],
                FedDependents = header[11].ToInt64(),
                StateCredit = header[12].ToDecimal(),
                BirthDate = header[13].ToDate(),
                HireDate = header[14].ToDate(),
                TerminationDate = header[15].ToDate(),
                ReviewDate = header[16].ToDate(),
                LastRaiseDate = header[17].ToDate(),
                ExtraFedWh = header[18].ToDecimal(),
                FedWhExempt = header[19],
                StateId = header[20],
                ExtraStateWh = header[21].ToDecimal(),
                StateExempt = header[22],
                OtherStateId = header[23],
                ExtraOtherStateWh = header[24].ToDecimal(),
                OtherStateExempt = header[25],
                LocalWhId = header[26],
                ExtraLocalWh = header[27].ToDecimal(),
                LocalWhExempt = header[28],
                OtherWh1 = header[29],
                ExtraOtherWh1 = header[30].ToDecimal(),
                OtherWhExempt1 = header[31],
                OtherWh2 = header[32],
                ExtraOtherWh2 = header[33].ToDecimal(),
                OtherWhExempt2 = header[34],
                DedEarn1 = header[35],
                PayDedAmt1 = header[36].ToDecimal(),
                TotalToDeduct1 = header[37].ToDecimal(),
                DedEarn2 = header[38],
                PayDedAmt2 = header[39].ToDecimal(),
                TotalToDeduct2 = header[40].ToDecimal(),
                PayEarn3 = header[41],
                PayDedAmt3 = header[42].ToDecimal(),
                TotalToDeduct3 = header[43].ToDecimal(),
                PayEarn4 = header[44],
                PayDedAmt4 = header[45].ToDecimal(),
                TotalToDeduct4 = header[46].ToDecimal(),
                DedEarn5 = header[47],
                PayDedAmt5 = header[48].ToDecimal(),
                TotalToDeduct5 = header[49].ToDecimal(),
                DedEarn6 = header[50],
                PayDedAmt6 = header[51].ToDecimal(),
                TotalToDeduct6 = header[52].ToDecimal(),
                DedEarn7 = header[53],
                PayDedAmt7 = header[54].ToDecimal(),
                TotalToDeduct7 = header[55].ToDecimal(),
                DeductOnce1 = header[56],
                DeductOnce2 = header[57],
                FicaExempt = header[58],
                FutaExempt = header[59],
                SuiExempt = header[60],
                Insurance = header[61].ToDecimal(),
                Classification = header[62],
                OtherStatus = header[63],
                FederalStatus = header[64],
                PensionPlan = header[65],
                OtherDependents = header[66],
                TimeClock = header[67],
                Note = header[68],
                DriversLicenseId = header[69],
                FederalWageAdjustment = header[70].ToDecimal(),
                FringeBenefits = header[71].ToDecimal(),
                WorkmanCompId = header[72],
                AutomaticVacation = header[73],
                AutomaticOverTime = header[74],
                BreakItemId = header[75],
                Custom1 = header[76],
                Custom2 = header[77],
                LastTimeCardPaidDate = header[78].ToDate(),
                NextTimeCardToPayId = header[79].ToInt64()
            };
            context.Employee.Add(employee);

            if (details != null)
            {
                // Each detail row needs four values; its Id is kept as text and its LineNum is its
                // zero-based position in the list.
                for (var i = 0; i < details.Count; i++)
                {
                    EmployeeDetail employeeDetail = new EmployeeDetail()
                    {
                        Id = details[i][0],
                        LineNum = i,
                        DeductionEarningId = details[i][1],
                        AmountOfEarningDeduction = details[i][2].ToDecimal(),
                        AdditionalInfoId = details[i][3]
                    };
                    context.EmployeeDetail.Add(employeeDetail);
                }
            }

            // Saves the employee and its detail rows in one call, so either all of them are
            // written or none are.
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Reads header positions 0–98 (99 fields) into the system setup, then makes sure the bank
        /// ledger accounts it points at exist.
        /// </summary>
        async Task InsertSetup(List<string> header)
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();
            // Both ShortName and Initials come from the name in position 1. Initials takes the
            // first letter of each of the first three words after splitting on spaces, with runs
            // of spaces ignored. For example, "North Valley Tool Supply" gives "NVT", a one-word
            // name gives one letter, and a blank name gives an empty string. A null name throws.
            SystemSetup entity = new SystemSetup()
            {
                Id = header[0],
                Name = header[1],
                NameCont = header[2],
                StreetAddress = header[3],
                ZipCodeId = header[4],
                ZipExt = header[5],
                Email = header[6],
                Phone = header[7],
                SystemDate = header[8].ToDate(),
                YearEndMonth = header[9].ToInt64(),
                ARGLAccountId = header[10].ToInt64(),
                APGLAccountId = header[11].ToInt64(),
                PayrollCashGLAccountId = header[12].ToInt64(),
                InventoryStartGLAccountId = header[13].ToInt64(),
                InventoryEndGLAccountId = header[14].ToInt64(),
                InventoryReversal = header[15].ToInt64(),
                RetainedEarningsGLAccountId = header[16].ToInt64(),
                SaleStartGLAccountId = header[17].ToInt64(),
                PurchaseStartGLAccountId = header[18].ToInt64(),
                PurchaseEndGLAccountId = header[19].ToInt64(),
                Bank1Name = header[20],
                Bank1GLAccountId = header[21].ToInt64(),
                SpecialAltBScreens = header[22],
                Bank2Name = header[23],
                Bank2GLAccountId = header[24].ToInt64(),
                OrderPrinter = header[25],
                Bank3Name = header[26],
                Bank3GLAccountId = header[27].ToInt64(),
                CompanyNumber = header[28],
                Bank4Name = header[29],
                Bank4GLAccountId = header[30].ToInt64(),
                LabelPrinter = header[31],
                Bank5Name = header[32],
                Bank5GLAccountId = header[33].ToInt64(),
                FloorPlanningGLAccountId = header[34].ToInt64(),
                DepartmentMultiplier = header[35].ToInt64(),
                CustomerTypeId = header[36],
                InventoryMarkup = header[37].ToDecimal(),
                Tax = header[38],
                FCDaysFree = header[39].ToInt64(),
                FCRemark = header[40],
                FCRate = header[41].ToDecimal(),
                FCMinimumCharge = header[42].ToDecimal(),
                FCDays = header[43].ToInt64(),
                FCGLAccountId = header[44].ToInt64(),
                CompoundInt = header[45],
                LastFCDate = header[46].ToDate(),
                MaximumProposalId = header[47].ToInt64(),
                CustomerStatementReportNumber = header[48].ToInt64(),
                LowerStatementLimit = header[49].ToDecimal(),
                UpperStatementLimit = header[50].ToDecimal(),
                APLedgerGLAccountId = header[51].ToInt64(),
                APDiscountGLAccountId = header[52].ToInt64(),
                SuspenseGLAccountId = header[53].ToInt64(),
                SuppressStockErrors = header[54],
                PriceUpdateId = header[55],
                APGLAdder = header[56].ToInt64(),
                OTBase = header[57].ToDecimal(),
                OTFactor = header[58].ToDecimal(),
                OTPerDays = header[59].ToInt64(),
                OTPerEndDay = header[60].ToInt64(),
                APCloseout = header[61],
                AutoBackOrders = header[62],
                ARInvoiceMessage = header[63],
                PrintCustomerMessageNumber = header[64].ToInt64(),
                ARDiscountGLAccountId = header[65].ToInt64(),
                SaleGLAccountId = header[66].ToInt64(),
                PurchaseGLAccountId = header[67].ToInt64(),
                OmitCompanyHeadingARInvoice = header[68],
                APCheckPrinter = header[69],
                GLCheckPrinter = header[70],
                ARInvoicePrinter = header[71],
                EIN = header[72],
                SubcontractGLAccountId = header[73].ToInt64(),
                SubcontractAdder = header[74].ToInt64(),
                ARInvoiceReportNumber = header[75].ToInt64(),
                JobLaborSaleGLAccountId = header[76].ToInt64(),
                JobMaterialSaleGLAccountId = header[77].ToInt64(),
                JobSubContractSaleGLAccountId = header[78].ToInt64(),
                JobAPMaterialMarkup = header[79].ToDecimal(),
                JobAPSubcontractMarkup = header[80].ToDecimal(),
                PriceUpdateMultiplier = header[81].ToDecimal(),
                BillingJobClassId = header[82],
                PricePOs = header[83],
                DepositTicketBankAccountId = header[84],
                CreateQuotePriceFile = header[85],
                GLStatementFootnote = header[86],
                AutoPostDeposits = header[87],
                APBookIncrease = header[88].ToDecimal(),
                POSInvoiceReportNumber = header[89].ToInt64(),
                CommissionSaleStartGLAccountId = header[90].ToInt64(),
                CommissionSaleEndGLAccountId = header[91].ToInt64(),
                PaycheckSequenceNumber = header[92].ToInt64(),
                SpecialDepositGLAccountId = header[93].ToInt64(),
                MultiLocationId = header[94],
                DepartmentStartNumber = header[95].ToInt64(),
                CurrentPeriodNumber = header[96].ToInt64(),
                PeriodsPerYear = header[97].ToInt64(),
                YearBeginningFieldNumber = header[98].ToInt64(),
                ShortName = header[1],
                Initials = new String(header[1].Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(3).Select(s => s[0]).ToArray())
            };
            context.SystemSetup.Add(entity);
            // The setup row is committed before the SQL below runs, so the SQL works against a
            // database that already holds it. It runs as a separate statement, outside this save.
            await context.SaveChangesAsync();
            // Takes the first row from resolve_bank_account_for_payroll for January 1 of the
            // previous year. For example, run at any time in year Y, the date is January 1 of Y−1.
            // It then asks resolve_bank_account for the account of that row's ledger and unions it
            // with the row's own account_id, which drops a duplicate id. Each id with no matching
            // gl_account row becomes a new account named 'Bank Account' with statement type 'B'.
            // Because only missing ids are inserted, running this again adds nothing new.
            string ensureBankAccountsSql = @"
                WITH pd AS (
                    SELECT * FROM resolve_bank_account_for_payroll(DATE_TRUNC('Year', NOW() - INTERVAL '1 Year')::date) LIMIT 1
                ), accounts AS (
                    SELECT resolve_bank_account((SELECT ledger FROM pd), DATE_TRUNC('Year', NOW() - INTERVAL '1 Year')::date) AS account_id
                    UNION
                    SELECT account_id FROM pd
                ), missing_accounts AS (
                    SELECT a.*
                    FROM accounts a
                    LEFT JOIN gl_account g ON g.id = a.account_id
                    WHERE id IS NULL
                )
                INSERT INTO gl_account(id, name, statement1type)
                SELECT account_id, 'Bank Account', 'B' FROM missing_accounts
            ";
            // Runs the SQL as fixed text with no parameters; no values from the header go into it.
            await context.Database.ExecuteSqlRawAsync(ensureBankAccountsSql);
        }

        /// <summary>
        /// Updates the zip code with the key in position 0 if one exists, and adds it if not.
        /// </summary>
        async Task UpsertZipCode(List<string> header)
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();
            // FindAsync looks first among entities this context already tracks and then queries
            // the database. Since the context is new, this is effectively a database lookup.
            ZipCode entity = await context.ZipCode.FindAsync(header[0]);
            if (entity is null)
            {
                entity = new ZipCode()
                {
                    Id = header[0]
                };
                context.ZipCode.Add(entity);
            }
            // Positions 0–4 are required, so a header with fewer than five fields throws here,
            // after a new entity may already be tracked but before anything is saved.
            entity.Id = header[0];
            entity.City = header[1];
            entity.State = header[2];
            entity.Country = header[3];
            entity.GeographicalArea = header[4];
            // Positions 5–8 are optional and fall back to an empty string. For example, a
            // six-field header sets GroupEnd and leaves County, Spare7 and TaxStatus empty.
            entity.GroupEnd = header.Count > 5 ? header[5] : "";
            entity.County = header.Count > 6 ? header[6] : "";
            entity.Spare7 = header.Count > 7 ? header[7] : "";
            entity.TaxStatus = header.Count > 8 ? header[8] : "";
            // Saving an existing zip code writes only the properties whose values changed; a new
            // one is inserted with all of them.
            await context.SaveChangesAsync();
        }

        /// <summary>
        /// Reads header positions 0–15; GlAccountId is parsed as a number, and EstimatedCostPerUnit
        /// stays text even though it sits among numeric fields.
        /// </summary>
        async Task InsertPayrollCategory(
            List<string> header,
            List<string[]> details
        )
        {
            CompanyDbContext context = this.companyDbFactory.CreateDbContext();
            PayrollCategory entity = new PayrollCategory
            {
                Id = header[0],
                Description = header[1],
                CheckStubDescription = header[2],
                GlAccountId = header[3].ToInt64(),
                PostLocationForHoursUnitWage = header[4],
                PostLocationForAmount = header[5],
                PostLocationForDeductHoursUnitWage = header[6],
                PostLocationforDateAndAmount = header[7],
                LaborType = header[8],
                Remark = header[9],
                CalculationRoutineNumber = header[10],
                EstimatedCostPerUnit = header[11],
                StateTaxCredit = header[12].ToDecimal(),
                LaborBurdenPerHour = header[13].ToDecimal(),
                LaborBurdenPercentOfWage = header[14].ToDecimal(),
                DependentAmount = header[15].ToDecimal()
            };
            context.PayrollCategory.Add(entity);

            if (details != null)
            {
                // Each detail row needs four values. Blank rate, over or tax amounts become 0, and
                // LineNum follows the row's position in the list.
                for (var i = 0; i < details.Count; i++)
                {
                    PayrollCategoryDetail detail = new PayrollCategoryDetail
                    {
                        Id = details[i][0],
                        LineNum = i,
                        RatePercent = details[i][1].ToDecimal(),
                        OverAmount = details[i][2].ToDecimal(),
                        TaxAmount = details[i][3].ToDecimal()
                    };
                    context.PayrollCategoryDetail.Add(detail);
                }
            }
            // Commits the category and its detail rows in one save.
            await context.SaveChangesAsync();
        }
    }
}
