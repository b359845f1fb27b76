/*
 * Represents one pallet produced in a packing house: its production order, pallet number, volume
 * and box count, the technical sheet it was packed to, the shipment and last event it is linked
 * to, and the dates on which it was scanned, shipped, confirmed and invoiced. The technical sheet
 * is loaded lazily by id and cached, and the IdFichaTecnica setter clears that cache. The pallet
 * also owns a list of detailed boxes, each with an IdEmbaladeira. AdicionaCaixa subscribes each
 * box to the pallet's PropertyChanged so that Id and Repositorio notifications reach it, and
 * Atualiza replaces the whole state, boxes included, from a DTO.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Constants;
using DataTransfer.DTO;

namespace Domain.Packing
{
    public class PalletDaProducaoPackingBO : BasicBO
    {
        private int idOrdemDeProducao;
        public int IdOrdemDeProducao
        {
            get { return idOrdemDeProducao; }
            set
            {
                if (idOrdemDeProducao != value)
                {
                    idOrdemDeProducao = value;
                    LegacyNotifyPropertyChanged("IdOrdemDeProducao");
                }
            }
        }

        /// <summary>
        /// The nullable comparison is lifted: null against null counts as unchanged and null
        /// against a number as a change, so clearing the link notifies once.
        /// </summary>
        private int? idExpedicao;
        public int? IdExpedicao
        {
            get { return idExpedicao; }
            set
            {
                if (idExpedicao != value)
                {
                    idExpedicao = value;
                    LegacyNotifyPropertyChanged("IdExpedicao");
                }
            }
        }

        private int numeroDoPallet;
        public int NumeroDoPallet
        {
            get { return numeroDoPallet; }
            set
            {
                if (numeroDoPallet != value)
                {
                    numeroDoPallet = value;
                    LegacyNotifyPropertyChanged("NumeroDoPallet");
                }
            }
        }

        private decimal volume;
        public decimal Volume
        {
            get { return volume; }
            set
            {
                if (volume != value)
                {
                    volume = value;
                    LegacyNotifyPropertyChanged("Volume");
                }
            }
        }

        private int caixas;
        public int Caixas
        {
            get { return caixas; }
            set
            {
                if (caixas != value)
                {
                    caixas = value;
                    LegacyNotifyPropertyChanged("Caixas");
                }
            }
        }

        private int idFichaTecnica;
        public int IdFichaTecnica
        {
            get { return idFichaTecnica; }
            set
            {
                if (idFichaTecnica != value)
                {
                    // Clearing the cached sheet makes the FichaTecnica getter fetch the new id;
                    // FichaTecnica is announced too because its value now differs.
                    fichaTecnica = null;
                    idFichaTecnica = value;
                    LegacyNotifyPropertyChanged("FichaTecnica");
                    LegacyNotifyPropertyChanged("IdFichaTecnica");
                }
            }
        }

        private int idPackingHouse;

        public int IdPackingHouse
        {
            get { return idPackingHouse; }
            set {
                if (idPackingHouse != value)
                {
                    idPackingHouse = value;
                    LegacyNotifyPropertyChanged("IdPackingHouse");
                }
            }
        }

        private int? idUltimoEvento;
        public int? IdUltimoEvento
        {
            get { return idUltimoEvento; }
            set {
                if (idUltimoEvento != value)
                {
                    idUltimoEvento = value;
                    LegacyNotifyPropertyChanged("IdUltimoEvento");
                }
            }
        }

        /// <summary>
        /// The four nullable dates stay null until they are set; like the ids, a date is stored and
        /// announced only when it differs, with null equal to null.
        /// </summary>
        private DateTime? dataDaBipagem;
        public DateTime? DataDaBipagem
        {
            get { return dataDaBipagem; }
            set
            {
                if (dataDaBipagem != value)
                {
                    dataDaBipagem = value;
                    LegacyNotifyPropertyChanged("DataDaBipagem");
                }
            }
        }

        private DateTime? dataDaExpedicao;
        public DateTime? DataDaExpedicao
        {
            get { return dataDaExpedicao; }
            set
            {
                if (dataDaExpedicao != value)
                {
                    dataDaExpedicao = value;
                    LegacyNotifyPropertyChanged("DataDaExpedicao");
                }
            }
        }

        private DateTime? dataDaConfirmacao;
        public DateTime? DataDaConfirmacao
        {
            get { return dataDaConfirmacao; }
            set
            {
                if (dataDaConfirmacao != value)
                {
                    dataDaConfirmacao = value;
                    LegacyNotifyPropertyChanged("DataDaConfirmacao");
                }
            }
        }

        private DateTime? dataDaEmissaoDeNota;
        public DateTime? DataDaEmissaoDeNota
        {
            get { return dataDaEmissaoDeNota; }
            set
            {
                if (dataDaEmissaoDeNota != value)
                {
                    dataDaEmissaoDeNota = value;
                    LegacyNotifyPropertyChanged("DataDaEmissaoDeNota");
                }
            }
        }

        private FichaTecnicaPackingBO fichaTecnica;
        /// <summary>
        /// Looks the sheet up through repositorio.FichasTecnicasPacking.ConsultaFicha, throws when
        /// the id has no sheet, and hands its own repository to the loaded sheet only if that sheet
        /// has none.
        /// </summary>
        public FichaTecnicaPackingBO FichaTecnica
        {
            get
            {
                if (fichaTecnica != null)
                    return fichaTecnica;

                fichaTecnica = repositorio.FichasTecnicasPacking.ConsultaFicha(IdFichaTecnica);

                if (fichaTecnica == null)
                    throw new Exception(string.Format("Ficha técnica {0} não encontrada", IdFichaTecnica));

                fichaTecnica.Repositorio = fichaTecnica.Repositorio ?? repositorio;

                return fichaTecnica;
            }
        }

        public List<CaixaPackingBO> CaixasDetalhadas { get; } = new List<CaixaPackingBO>();

        /// <summary>
        /// Id is assigned first so that the boxes built below already carry the DTO's pallet id;
        /// because IdFichaTecnica goes through its setter, a cached sheet is discarded when the id
        /// differs.
        /// </summary>
        public void Atualiza(PalletDaProducaoPackingDTO palletDTO)
        {
            Id = palletDTO.Id;
            IdOrdemDeProducao = palletDTO.IdOrdemDeProducao;
            IdExpedicao = palletDTO.IdExpedicao;
            IdUltimoEvento = palletDTO.IdUltimoEvento;
            NumeroDoPallet = palletDTO.NumeroDoPallet;
            Volume = palletDTO.Volume;
            Caixas = palletDTO.Caixas;
            IdFichaTecnica = palletDTO.IdFichaTecnica;
            IdPackingHouse = palletDTO.IdPackingHouse;
            DataDaBipagem = palletDTO.DataDaBipagem;
            DataDaExpedicao = palletDTO.DataDaExpedicao;
            DataDaConfirmacao = palletDTO.DataDaConfirmacao;
            DataDaEmissaoDeNota = palletDTO.DataDaEmissaoDeNota;

            // Detaching every old box before rebuilding keeps repeated refreshes from leaving
            // stale handlers on PropertyChanged or duplicate boxes in CaixasDetalhadas.
            RemoveCaixasDetalhadas();
            foreach (var dto in palletDTO.CaixasDetalhadas)
            {
                // Boxes are rebuilt from the DTO's Id and IdEmbaladeira only; the pallet id set
                // here is set again by AdicionaCaixa, which also supplies the repository.
                var caixa = new CaixaPackingBO
                {
                    Id = dto.Id,
                    IdEmbaladeira = dto.IdEmbaladeira,
                    IdPalletDaProducao = Id
                };
                AdicionaCaixa(caixa);
            }
        }

        /// <summary>
        /// Performs every attach step: list entry, pallet id, repository and subscription; a box
        /// attached to two pallets would take in the Id and Repositorio notifications of both.
        /// </summary>
        public void AdicionaCaixa(CaixaPackingBO caixaPacking)
        {
            CaixasDetalhadas.Add(caixaPacking);
            caixaPacking.IdPalletDaProducao = Id;
            caixaPacking.Repositorio = repositorio;
            PropertyChanged += caixaPacking.PalletChanged;
        }

        public void AdicionaCaixasDetalhadas(IEnumerable<CaixaPackingBO> caixasDetalhadas)
        {
            foreach (var caixaPacking in caixasDetalhadas)
                AdicionaCaixa(caixaPacking);
        }

        /// <summary>
        /// Unsubscribes and then removes; List.Remove leaves CaixasDetalhadas unchanged when the
        /// box is not in it.
        /// </summary>
        public void RemoveCaixa(CaixaPackingBO caixaPacking)
        {
            PropertyChanged -= caixaPacking.PalletChanged;
            CaixasDetalhadas.Remove(caixaPacking);
        }

        public void RemoveCaixasDetalhadas()
        {
            // ToList takes a snapshot, since RemoveCaixa edits CaixasDetalhadas and a List
            // enumerator throws once its list changes.
            foreach (var caixaPacking in CaixasDetalhadas.ToList())
                RemoveCaixa(caixaPacking);
        }

        /// <summary>
        /// A detailed box that belongs to one pallet through IdPalletDaProducao and records an
        /// IdEmbaladeira.
        /// </summary>
        public class CaixaPackingBO : BasicBO
        {
            private int idPalletDaProducao;
            public int IdPalletDaProducao
            {
                get { return idPalletDaProducao; }
                set
                {
                    if (idPalletDaProducao != value)
                    {
                        idPalletDaProducao = value;
                        LegacyNotifyPropertyChanged("IdPalletDaProducao");
                    }
                }
            }

            private int idEmbaladeira;
            public int IdEmbaladeira
            {
                get { return idEmbaladeira; }
                set
                {
                    if (idEmbaladeira != value)
                    {
                        idEmbaladeira = value;
                        LegacyNotifyPropertyChanged("IdEmbaladeira");
                    }
                }
            }

            /// <summary>
            /// Works like the sheet-line handler: an Id notification copies the pallet's Id into
            /// IdPalletDaProducao and a Repositorio notification copies its repository; the cast
            /// expects the sender to be a PalletDaProducaoPackingBO.
            /// </summary>
            public void PalletChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdPalletDaProducao = (sender as PalletDaProducaoPackingBO).Id;
                        break;
                    case "Repositorio":
                        repositorio = (sender as PalletDaProducaoPackingBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
