/*
 * Models a billable item: who and what is billed, its amounts, due date, status and the ids of
 * related records, with a change notification from every setter and lazy loading of related
 * objects through the repository. Id setters that back a loaded object notify both the object and
 * the id, and drop the cached object so the next getter call fetches it again. Segmenta,
 * AjustaValor, AlteraSituacao and AlteraSacado check Origem or Situacao first and throw before
 * changing anything. Every Altera method and AjustaValor end by storing the caller's TimeStamp.
 * Segmenta uses Clona (built on Copia) and adapta to split one item in two.
 */
using System;
using System.Collections.Generic;
using DataTransfer.DTO;
using Infra.TypeExtension;

namespace Domain.Vendas
{
	public class FaturavelBO : BasicBO
    {
		public int IdEmpresa
		{
			get { return idEmpresa; }
			set
			{
				if (idEmpresa == value)
					return;
				idEmpresa = value;
				NotifyPropertyChanged(ModelProperty.IdEmpresa);
			}
		}
        public int IdCliente
		{
			get { return idCliente; }
			set
			{
				if (idCliente == value)
					return;
				idCliente = value;
				// Cliente is announced too because its getter depends on this id. Clearing the
				// cache makes the next Cliente read load the new client.
				NotifyPropertyChanged(ModelProperty.Cliente);
				NotifyPropertyChanged(ModelProperty.IdCliente);
				cliente = null;
			}
		}
		public string Origem
		{
			get { return origem; }
			set
			{
				if (string.Equals(origem, value))
					return;
				origem = value;
				// OrdemDeServico is announced because its getter returns null unless Origem is
				// "Ordem de serviço".
				NotifyPropertyChanged(ModelProperty.OrdemDeServico);
				NotifyPropertyChanged(ModelProperty.Origem);
			}
		}
		public int IdOrigem
		{
			get { return idOrigem; }
			set
			{
				if (idOrigem == value)
					return;
				idOrigem = value;
				// The order id feeds the OrdemDeServico lookup, so that object is announced and
				// its cache dropped.
				NotifyPropertyChanged(ModelProperty.OrdemDeServico);
				NotifyPropertyChanged(ModelProperty.IdOrigem);
				ordemDeServico = null;
			}
		}
		public string Descricao
		{
			get { return descricao; }
			set
			{
				if (string.Equals(descricao, value))
					return;
				descricao = value;
				NotifyPropertyChanged(ModelProperty.Descricao);
			}
		}
		public decimal Quantidade
		{
			get { return quantidade; }
			set
			{
				if (quantidade == value)
					return;
				quantidade = value;
				NotifyPropertyChanged(ModelProperty.Quantidade);
			}
		}
		public string UnidadeDeMedida
		{
			get { return unidadeDeMedida; }
			set
			{
				if (string.Equals(unidadeDeMedida, value))
					return;
				unidadeDeMedida = value;
				NotifyPropertyChanged(ModelProperty.UnidadeDeMedida);
			}
		}
		public decimal ValorUnitario
		{
			get { return valorUnitario; }
			set
			{
				if (valorUnitario == value)
					return;
                valorUnitario = value;
				NotifyPropertyChanged(ModelProperty.ValorUnitario);
			}
		}
		public decimal ValorTotal
		{
			get { return valorTotal; }
            set
            {
				if (valorTotal == value)
					return;
                valorTotal = value;
				// ValorTotalAjustado is derived from this value, so it is announced as well.
				NotifyPropertyChanged(ModelProperty.ValorTotalAjustado);
				NotifyPropertyChanged(ModelProperty.ValorTotal);
            }
		}
		public DateTime DataDeVencimento
		{
			get { return dataDeVencimento; }
			set
			{
				if (dataDeVencimento == value)
					return;
				dataDeVencimento = value;
				NotifyPropertyChanged(ModelProperty.DataDeVencimento);
			}
		}
        /// <summary>
        /// Read together with Situacao. A "Faturado" item with a non-null id here is locked by
        /// AjustaValor, by AlteraSacado and by every AlteraSituacao target except "Faturado".
        /// </summary>
        public int? IdItemDeNotaFiscal
		{
			get { return idItemDeNotaFiscal; }
			set
			{
				if (idItemDeNotaFiscal == value)
					return;
				idItemDeNotaFiscal = value;
				NotifyPropertyChanged(ModelProperty.IdItemDeNotaFiscal);
			}
		}
		public int? IdItemDeRecibo
		{
			get { return idItemDeRecibo; }
			set
			{
				if (idItemDeRecibo == value)
					return;
				idItemDeRecibo = value;
				NotifyPropertyChanged(ModelProperty.IdItemDeRecibo);
			}
		}
        /// <summary>
        /// Announces Sacado and drops its cache. AlteraSacado is the status-checked way to change
        /// this id.
        /// </summary>
        public int IdSacado
		{
			get { return idSacado; }
			set
			{
				if (idSacado == value)
					return;
				idSacado = value;
				NotifyPropertyChanged(ModelProperty.Sacado);
				NotifyPropertyChanged(ModelProperty.IdSacado);
				sacado = null;
			}
		}
		public int? IdContrato
		{
			get { return idContrato; }
			set
			{
				if (idContrato == value)
					return;
				idContrato = value;
				NotifyPropertyChanged(ModelProperty.Contrato);
				NotifyPropertyChanged(ModelProperty.IdContrato);
				contrato = null;
			}
		}
		public int IdServico
		{
			get { return idServico; }
			set
			{
				if (idServico == value)
					return;
				idServico = value;
				NotifyPropertyChanged(ModelProperty.IdServico);
			}
		}
		public int IdUnidadeDeNegocio
		{
			get { return idUnidadeDeNegocio; }
			set
			{
				if (idUnidadeDeNegocio == value)
					return;
				idUnidadeDeNegocio = value;
				NotifyPropertyChanged(ModelProperty.UnidadeDeNegocio);
				NotifyPropertyChanged(ModelProperty.IdUnidadeDeNegocio);
				unidadeDeNegocio = null;
			}
		}
		public int IdContaDeReceita
		{
			get { return idContaDeReceita; }
			set
			{
				if (idContaDeReceita == value)
					return;
				idContaDeReceita = value;
				NotifyPropertyChanged(ModelProperty.ContaDeReceita);
				NotifyPropertyChanged(ModelProperty.IdContaDeReceita);
				contaDeReceita = null;
			}
		}
		public string Situacao
		{
			get { return situacao; }
			set
			{
				if (string.Equals(situacao, value))
					return;
				situacao = value;
				// IsFaturado is computed from Situacao, so it is announced alongside it.
				NotifyPropertyChanged(ModelProperty.IsFaturado);
                NotifyPropertyChanged(ModelProperty.Situacao);
			}
		}
		public decimal SaldoFaturamentoAntecipado
		{
			get { return saldoFaturamentoAntecipado; }
			set
			{
				if (saldoFaturamentoAntecipado == value)
					return;
				saldoFaturamentoAntecipado = value;
                NotifyPropertyChanged(ModelProperty.SaldoFaturamentoAntecipado);
			}
		}
		public decimal? ValorMateriais
		{
			get { return valorMateriais; }
			set
			{
				if (valorMateriais == value)
					return;
				valorMateriais = value;
				NotifyPropertyChanged(ModelProperty.ValorMateriais);
			}
		}
		public decimal? ValorServicos
		{
			get { return valorServicos; }
			set
			{
				if (valorServicos == value)
					return;
				valorServicos = value;
				NotifyPropertyChanged(ModelProperty.ValorServicos);
			}
		}
        public string NumeroDaNotaDeEmpenho
        {
            get { return numeroDaNotaDeEmpenho; }
            set
            {
                if (string.Equals(numeroDaNotaDeEmpenho, value))
                    return;
                numeroDaNotaDeEmpenho = value;
                NotifyPropertyChanged(ModelProperty.NumeroDaNotaDeEmpenho);
            }
        }
        public string NumeroDaDotacao
        {
            get { return numeroDaDotacao; }
            set
            {
                if (string.Equals(numeroDaDotacao, value))
                    return;
                numeroDaDotacao = value;
                NotifyPropertyChanged(ModelProperty.NumeroDaDotacao);
            }
        }
        public string NomeDoDepartamento
        {
            get { return nomeDoDepartamento; }
            set
            {
                if (string.Equals(nomeDoDepartamento, value))
                    return;
                nomeDoDepartamento = value;
                NotifyPropertyChanged(ModelProperty.NomeDoDepartamento);
            }
        }
        public string NomeDaUnidade
        {
            get { return nomeDaUnidade; }
            set
            {
                if (string.Equals(nomeDaUnidade, value))
                    return;
                nomeDaUnidade = value;
                NotifyPropertyChanged(ModelProperty.NomeDaUnidade);
            }
        }
        public string NomeDoCentroDeCustos
        {
            get { return nomeDoCentroDeCustos; }
            set
            {
                if (string.Equals(nomeDoCentroDeCustos, value))
                    return;
                nomeDoCentroDeCustos = value;
                NotifyPropertyChanged(ModelProperty.NomeDoCentroDeCustos);
            }
        }
        public string PlacaOuIdentificacao
        {
            get { return placaOuIdentificacao; }
            set
            {
                if (string.Equals(placaOuIdentificacao, value))
                    return;
                placaOuIdentificacao = value;
                NotifyPropertyChanged(ModelProperty.PlacaOuIdentificacao);
            }
        }
        public DateTime? DataDeCriacao
		{
			get { return dataDeCriacao; }
			set
			{
				if (dataDeCriacao == value)
					return;
				dataDeCriacao = value;
				NotifyPropertyChanged(ModelProperty.DataDeCriacao);
			}
		}
        public decimal ValorAjuste
        {
            get { return valorAjuste; }
            set 
            {
                if (valorAjuste == value)
                    return;
                valorAjuste = value;
                // Added to ValorTotal in ValorTotalAjustado, so a negative value lowers the
                // adjusted total.
                NotifyPropertyChanged(ModelProperty.ValorTotalAjustado);
                NotifyPropertyChanged(ModelProperty.ValorAjuste);
            }
        }
        public string Observacoes
        {
            get { return observacoes; }
            set
            {
                if (string.Equals(observacoes, value))
                    return;
                observacoes = value;
                NotifyPropertyChanged(ModelProperty.Observacoes);
            }
        }
		public Domain.ContabilidadeGerencial.ContaContabilBO ContaDeReceita
		{
			get
			{
				if (contaDeReceita != null)
					return contaDeReceita;
				// Loads on first read and then caches. A missing account throws instead of
				// returning null. The loaded object is handed this repository only if it has none
				// of its own.
				contaDeReceita = repositorio.ContasContabeis.ConsultaConta(idContaDeReceita);
				if (contaDeReceita == null)
					throw new Exception("Conta contábil não encontrada!");
				contaDeReceita.Repositorio = contaDeReceita.Repositorio ?? repositorio;
				return contaDeReceita;
			}
		}
        public Domain.ContabilidadeGerencial.UnidadeDeNegocioBO UnidadeDeNegocio
		{
			get
			{
				if (unidadeDeNegocio != null)
					return unidadeDeNegocio;
				unidadeDeNegocio = repositorio.UnidadesDeNegocio.ConsultaUnidade(idUnidadeDeNegocio);
				if (unidadeDeNegocio == null)
					throw new Exception("Unidade de negócio não encontrada!");
				unidadeDeNegocio.Repositorio = unidadeDeNegocio.Repositorio ?? repositorio;
				return unidadeDeNegocio;
			}
		}
		public Domain.Servicos.ContratoDeServicosBO Contrato
		{
			get
			{
				if (contrato != null)
					return contrato;
				// A missing contract is stored as either null or 0, and both return null without
				// querying.
				if (idContrato == null || idContrato == 0)
					return null;
				contrato = repositorio.ContratosDeServicos.ConsultaContrato(idContrato.Value);
				if (contrato == null)
					throw new Exception("Contrato não encontrado!");
				contrato.Repositorio = contrato.Repositorio ?? repositorio;
				return contrato;
			}
		}
		public Domain.Compras.OrdemDeServicoFrotasBO OrdemDeServico
		{
			get
			{
				if (ordemDeServico != null)
					return ordemDeServico;
				// Uses an exact, case-sensitive comparison. Any other origin returns null without
				// a lookup.
				if (Origem != "Ordem de serviço")
					return null;
				ordemDeServico = repositorio.OrdensDeServicosFrotas.ConsultaOrdem(idOrigem);
				if (ordemDeServico == null)
					throw new Exception(string.Format("Ordem de serviço {0} não encontrada!", idOrigem));
				ordemDeServico.Repositorio = ordemDeServico.Repositorio ?? repositorio;
				return ordemDeServico;
			}
		}
		public Domain.Financeiro.ClienteFornecedorBO Cliente
		{
			get
			{
				if (cliente != null)
					return cliente;
				// Same load-and-cache pattern as ContaDeReceita, keyed on idCliente.
				cliente = repositorio.ClientesFornecedores.Consulta(idCliente);
				if (cliente == null)
					throw new Exception("Cliente não encontrado!");
				cliente.Repositorio = cliente.Repositorio ?? repositorio;
				return cliente;
			}
		}
		public Domain.Financeiro.ClienteFornecedorBO Sacado
		{
			get
			{
				if (sacado != null)
					return sacado;
				// Uses the same client/supplier lookup as Cliente but keyed on idSacado, so payer
				// and client are held separately.
				sacado = repositorio.ClientesFornecedores.Consulta(idSacado);
				if (sacado == null)
					throw new Exception("Sacado não encontrado!");
				sacado.Repositorio = sacado.Repositorio ?? repositorio;
				return sacado;
			}
		}
        /// <summary>
        /// Example: ValorTotal 100 with ValorAjuste -15 gives 85. The setters of both inputs
        /// announce this property.
        /// </summary>
        public decimal ValorTotalAjustado { get { return ValorTotal + ValorAjuste; } }
        /// <summary>
        /// Only the exact string "Faturado" counts.
        /// </summary>
        public bool IsFaturado { get { return Situacao == "Faturado"; } }
        
        /// <summary>
        /// Copies value by value through the public setters, so destino raises notifications and
        /// drops its cached related objects for each value that differs. The cached objects
        /// themselves are not copied. Id and TimeStamp are copied too, so the result stands for the
        /// same record until a caller resets them.
        /// </summary>
        public static void Copia(FaturavelBO origem, FaturavelBO destino)
        {
            destino.DataDeVencimento = origem.DataDeVencimento;
            destino.Descricao = origem.Descricao;
            destino.Id = origem.Id;
            destino.IdCliente = origem.IdCliente;
            destino.IdContaDeReceita = origem.IdContaDeReceita;
            destino.IdContrato = origem.IdContrato;
            destino.IdEmpresa = origem.IdEmpresa;
            destino.IdItemDeNotaFiscal = origem.IdItemDeNotaFiscal;
            destino.IdItemDeRecibo = origem.IdItemDeRecibo;
            destino.IdOrigem = origem.IdOrigem;
            destino.IdSacado = origem.IdSacado;
            destino.IdServico = origem.IdServico;
            destino.IdUnidadeDeNegocio = origem.IdUnidadeDeNegocio;
            destino.Origem = origem.Origem;
            destino.Quantidade = origem.Quantidade;
            destino.SaldoFaturamentoAntecipado = origem.SaldoFaturamentoAntecipado;
            destino.Situacao = origem.Situacao;
            destino.TimeStamp = origem.TimeStamp;
            destino.UnidadeDeMedida = origem.UnidadeDeMedida;
            destino.ValorMateriais = origem.ValorMateriais;
            destino.ValorServicos = origem.ValorServicos;
            destino.ValorTotal = origem.ValorTotal;
            destino.ValorUnitario = origem.ValorUnitario;
            destino.NumeroDaNotaDeEmpenho = origem.NumeroDaNotaDeEmpenho;
            destino.NumeroDaDotacao = origem.NumeroDaDotacao;
            destino.NomeDoDepartamento = origem.NomeDoDepartamento;
            destino.NomeDaUnidade = origem.NomeDaUnidade;
            destino.NomeDoCentroDeCustos = origem.NomeDoCentroDeCustos;
            destino.PlacaOuIdentificacao = origem.PlacaOuIdentificacao;
            destino.DataDeCriacao = origem.DataDeCriacao;
            destino.Observacoes = origem.Observacoes;
            destino.ValorAjuste = origem.ValorAjuste;
        }

        /// <summary>
        /// Segmenta relies on this copy and then clears Id and TimeStamp on it.
        /// </summary>
        public FaturavelBO Clona()
        {
            var clone = new FaturavelBO();
            Copia(this, clone);
            return clone;
        }

        /// <summary>
        /// Splits an item that came from an order of service into two: this object takes the first
        /// segment and a clone takes the second. Segmentos needs at least two entries, and any
        /// beyond the second are ignored.
        /// </summary>
        public List<FaturavelBO> Segmenta(SegmentosDeFaturavelDTO segmentos)
        {
            if (Origem != "Ordem de serviço")
                throw new Exception("Operação permitida apenas para itens originados em ordens de serviços!");
            // Optimistic concurrency check: the caller's TimeStamp must match the one this object
            // holds, compared after ConvertToInt. A mismatch means the record changed after the
            // caller read it.
            if (segmentos.TimeStamp.ConvertToInt() != TimeStamp.ConvertToInt())
                throw new Exception("Registro recém alterado por outro usuário. Atualize a tela e realize a operação novamente!");
            // Stored before Clona, so the clone copies it and then has it cleared below.
            TimeStamp = segmentos.TimeStamp;
            var clone = Clona();
            // A zero Id and a null TimeStamp leave the clone without this record's identity or
            // version.
            clone.Id = 0;
            clone.TimeStamp = null;
            // adapta overwrites the due date, status and values. With a segment whose status is
            // not "Faturado", it also clears the nota fiscal item id.
            adapta(segmentos.Segmentos[0], this);
            adapta(segmentos.Segmentos[1], clone);
            return new List<FaturavelBO>{this, clone};
        }

        /// <summary>
        /// Only order-of-service items not invoiced with a nota fiscal item may be adjusted. The
        /// new amount replaces any earlier ValorAjuste instead of adding to it, while the
        /// justification is appended to Observacoes.
        /// </summary>
        public void AjustaValor(AjusteDeValorDeFaturavelDTO ajuste)
        {
            if (Origem != "Ordem de serviço")
                throw new Exception("Operação permitida apenas para ordens de serviços!");
            if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                throw new Exception("Operação não permitida para serviços já faturados!");
            ValorAjuste = ajuste.ValorAjuste;
            // Appends text that starts with a space and carries today's date as day/month/year.
            // With null Observacoes, the result is just the appended text, leading space included.
            Observacoes += string.Format(" Justificativa do ajuste de valor em {0:dd/MM/yyyy}: {1}", DateTime.Today, ajuste.Justificativa);
            TimeStamp = ajuste.TimeStamp;
        }

        /// <summary>
        /// Validates the target status against the current one, then stores it and the caller's
        /// TimeStamp. Every listed target except "Faturado" is refused while the item is "Faturado"
        /// with a nota fiscal item id. Every listed target, "Faturado" included, is refused while
        /// it is "Compensado". A target that is not listed, "Compensado" among them, passes with no
        /// checks.
        /// </summary>
        public void AlteraSituacao(string situacao, byte[] timeStamp)
		{
            switch (situacao)
            {
                case "Faturamento autorizado":
                    if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                        throw new Exception("Operação não permitida para serviços já faturados!");
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
                case "Aguardando encaminhamento":
                    if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                        throw new Exception("Operação não permitida para serviços já faturados!");
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
                case "Aguardando autorização":
                    if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                        throw new Exception("Operação não permitida para serviços já faturados!");
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
                case "Recebido por adiantamento":
                    if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                        throw new Exception("Operação não permitida para serviços já faturados!");
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
                case "Faturado":
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
                case "Cancelado":
                    if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
                        throw new Exception("Operação não permitida para serviços já faturados!");
                    if (Situacao == "Compensado")
                        throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
                    break;
            }
            // Assigning the current status again raises no notification, but TimeStamp is still
            // replaced.
            Situacao = situacao;
			TimeStamp = timeStamp;

        }
		/// <summary>
		/// Applies the same two locks as most AlteraSituacao targets. Setting the new id also drops
		/// the cached Sacado.
		/// </summary>
		public void AlteraSacado(int idSacado, byte[] timeStamp)
		{
			if (Situacao == "Faturado" && IdItemDeNotaFiscal != null)
				throw new Exception("Operação não permitida para serviços já faturados!");
			if (Situacao == "Compensado")
				throw new Exception("Operação não permitida para serviços com faturamento antecipado!");
			IdSacado = idSacado;
			TimeStamp = timeStamp;
		}
		/// <summary>
		/// Unlike the other Altera methods that change data, no status check guards the due date.
		/// </summary>
		public void AlteraVencimento(DateTime dataDeVencimento, byte[] timeStamp)
		{
			DataDeVencimento = dataDeVencimento;
			TimeStamp = timeStamp;
		}
        /// <summary>
        /// Replaces the whole text, whereas AjustaValor appends to it.
        /// </summary>
        public void AlteraObservacoes(ObservacoesDeFaturavelDTO observacoes)
        {
            Observacoes = observacoes.Texto;
            TimeStamp = observacoes.TimeStamp;
        }
        /// <summary>
        /// Applies one segment to bo. The nota fiscal item id survives only when the segment's
        /// Situacao is "Faturado": a "Faturado" segment keeps an id of, say, 42, while any other
        /// status sets it to null.
        /// </summary>
        private void adapta(SegmentosDeFaturavelDTO.Segmento segmento, FaturavelBO bo)
        {
            bo.DataDeVencimento = segmento.DataDeVencimento;
            bo.Situacao = segmento.Situacao;
            bo.ValorMateriais = segmento.ValorMateriais;
            bo.ValorServicos = segmento.ValorServicos;
            bo.ValorTotal = segmento.ValorTotal;
            bo.IdItemDeNotaFiscal = segmento.Situacao == "Faturado" ? bo.IdItemDeNotaFiscal : null;
        }

        int idEmpresa;
        int idContaDeReceita;
		int idUnidadeDeNegocio;
        int? idContrato;
        int idOrigem;
        int idCliente;
        int idSacado;
        /// <summary>
        /// The cached related objects below are filled by the lazy getters and reset to null by the
        /// matching id setters.
        /// </summary>
        Domain.ContabilidadeGerencial.ContaContabilBO contaDeReceita;
        Domain.ContabilidadeGerencial.UnidadeDeNegocioBO unidadeDeNegocio;
        Domain.Servicos.ContratoDeServicosBO contrato;
        Domain.Compras.OrdemDeServicoFrotasBO ordemDeServico;
        Domain.Financeiro.ClienteFornecedorBO cliente;
        Domain.Financeiro.ClienteFornecedorBO sacado;
		string origem;
		string descricao;
		decimal quantidade;
		string unidadeDeMedida;
        decimal valorUnitario;
        decimal valorTotal;
		DateTime dataDeVencimento;
        int? idItemDeNotaFiscal;
        int? idItemDeRecibo;
		int idServico;
		string situacao;
        decimal saldoFaturamentoAntecipado;
        decimal? valorMateriais;
        decimal? valorServicos;
        string numeroDaNotaDeEmpenho;
        string numeroDaDotacao;
        string nomeDoDepartamento;
        string nomeDaUnidade;
        string nomeDoCentroDeCustos;
        string placaOuIdentificacao;
        DateTime? dataDeCriacao;
        decimal valorAjuste;
        string observacoes;
    }
}
